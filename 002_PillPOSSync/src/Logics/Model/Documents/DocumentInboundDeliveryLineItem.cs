/*
 * Holds one line of an inbound delivery document as plain settable properties with no logic of its
 * own, and takes any audit members from AuditEntity. Each line carries product, batch, supplier
 * and unit identifiers alongside its quantities and prices.
 */
using System;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentInboundDeliveryLineItem : AuditEntity
    {
        #region Properties

        public Guid DocumentInboundDeliveryLineItemGuid { get; set; }
        public Guid DocumentInboundDeliveryGuid { get; set; }
        public int OrderNumber { get; set; }
        public string ProductBatchSapCode { get; set; }
        public string ProductBatchCode { get; set; }
        public Guid ProductGuid { get; set; }
        public string SupplierSapCode { get; set; }
        public string SupplierName { get; set; }
        public string Series { get; set; }
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// Unlike the nullable ProductionDate, an unset value here reads as DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public string BarcodeEan { get; set; }
        public string ProductUnitSapCode { get; set; }
        public Guid ProductUnitGuid { get; set; }
        /// <summary>
        /// Nothing here derives one of the four quantities from another or keeps them consistent.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal QuantityActual { get; set; }
        public decimal QuantityDefective { get; set; }
        public decimal QuantityShortage { get; set; }
        public decimal PriceBase { get; set; }
        public decimal PriceSales { get; set; }
        public decimal PriceSalesRetail { get; set; }
        public decimal? UnitNumerator { get; set; }
        public decimal? UnitDenominator { get; set; }
        public Guid? ProductUnitInfoGuid { get; set; }
        /// <summary>
        /// Null means no reference is set, which differs from Guid.Empty.
        /// </summary>
        public Guid? BatchOperationDefectiveGuid { get; set; }
        public Guid? BatchOperationShortageGuid { get; set; }
        public bool ShouldScanProductLabel { get; set; }

        #endregion

    }
}
