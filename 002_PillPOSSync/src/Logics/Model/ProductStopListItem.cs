/*
 * Stop list entry that ties a business partner SAP code to a product, given both by SAP code and
 * by Guid, plus a product batch code.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Pill.POS.Sync.Logics.Model.References;

namespace Pill.POS.Sync.Logics.Model
{
    public class ProductStopListItem : BaseEntity
    {
        
        public Guid ProductStopListItemGuid { get; set; }

       
        public string BusinessPartnerSapCode { get; set; }

        
        public string ProductSapCode { get; set; }

        
        /// <summary>
        /// Not nullable, so an unset value stays Guid.Empty.
        /// </summary>
        public Guid ProductGuid { get; set; }

        
        public string ProductBatchSapCode { get; set; }
    }
}
