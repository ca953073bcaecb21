/*
 * Holds a reference retail and wholesale price for a product, matched by the SAP codes of the
 * product and its base unit; it carries its own audit and row-version fields rather than
 * inheriting BaseEntity.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Finance
{
    public class ReferentPrice
    {        
        public DateTime? CreatedOn { get; set; }        
        public DateTime? ModifiedOn { get; set; }
        /// <summary>
        /// When data annotations are validated, CreatedBy and ModifiedBy longer than 100 characters
        /// fail.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string CreatedBy { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string ModifiedBy { get; set; }
        public int? GcRecord { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(1020)]
        public string Note { get; set; }
        public long RowVersionValue { get; set; }
        public System.Guid ProductReferentPriceGuid { get; set; }
        public string ProductSapCode { get; set; }
        public string ProductBaseUnitSapCode { get; set; }
        public decimal RetailSalePrice { get; set; }
        public decimal WholeSalePrice { get; set; }

        public ReferentPrice()
        {
            // An int? already defaults to null, so this assignment only states the starting value.
            GcRecord = null;
        }
    }
}
