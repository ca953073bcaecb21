/*
 * Holds one line of a return-to-supplier order as settable properties, with further fields
 * inherited from AuditEntity. Its StringLength attributes cap text for validation:
 * ProductDisplayName at 500 characters, and the SAP code, batch code and Series at 30 each.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentReturnToSupplierOrderLineItem : AuditEntity
    {
        public Guid DocumentReturnToSupplierOrderLineItemGuid { get; set; }

        public Guid DocumentReturnToSupplierOrderGuid { get; set; }

        public int OrderNumber { get; set; }

        [StringLength(500)]
        public string ProductDisplayName { get; set; }

        public Guid ProductGuid { get; set; }

        [StringLength(30)]
        public string ProductBatchSapCode { get; set; }

        public Guid ProductBatchGuid { get; set; }

        [StringLength(30)]
        public string ProductBatchCode { get; set; }

        public Decimal Quantity { get; set; }

        public Guid ProductUnitGuid { get; set; }

        public Decimal TotalSales { get; set; }

        public Decimal TotalCost { get; set; }

        /// <summary>
        /// Both unit factors are nullable, so a line can be stored without either of them.
        /// </summary>
        public decimal? UnitNumerator { get; set; }

        public decimal? UnitDenominator { get; set; }

        public Guid ProductUnitInfoGuid { get; set; }

        [StringLength(30)]
        public string Series { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// The three Confirmed fields are nullable, so a line can exist with no confirmation data
        /// set.
        /// </summary>
        public Guid? ConfirmedDocumentInboundDeliveryLineItemGuid { get; set; }

        public decimal? ConfirmedQuantity { get; set; }

        public Guid? ConfirmedProductUnitGuid { get; set; }
    }
}
