/*
 * Holds one line of an inbound delivery order as a plain property bag that inherits audit members
 * from AuditEntity. It carries product, batch, supplier, price and quantity data, plus optional
 * confirmation and return cross-references.
 */
namespace Pill.POS.Sync.Logics.Model.Documents
{
    using System;
    
    
    public class DocumentInboundDeliveryOrderLineItem : AuditEntity
    {
        public System.Guid DocumentInboundDeliveryOrderLineItemGuid { get; set; }
        /// <summary>
        /// Links the line to its parent order through that order's Guid.
        /// </summary>
        public System.Guid DocumentInboundDeliveryOrderGuid { get; set; }
        public int OrderNumber { get; set; }
        public string ProductBatchSapCode { get; set; }
        public System.Guid ProductGuid { get; set; }
        public string SupplierSapCode { get; set; }
        public string SupplierName { get; set; }
        public string Series { get; set; }
        public Nullable<System.DateTime> ProductionDate { get; set; }
        public System.DateTime ExpirationDate { get; set; }
        public string BarcodeEan { get; set; }
        public System.Guid ProductUnitGuid { get; set; }
        public decimal Quantity { get; set; }
        public decimal PriceBase { get; set; }
        public decimal PriceSales { get; set; }
        /// <summary>
        /// Being nullable, null means no confirmed quantity is set, which differs from a confirmed
        /// zero, while Quantity stays non-null.
        /// </summary>
        public Nullable<decimal> ConfirmQuantity { get; set; }
        public string ConfirmNote { get; set; }
        public string LineItemReturnType { get; set; }
        /// <summary>
        /// Return references are kept as strings, line item order numbers included, unlike this
        /// line's int OrderNumber.
        /// </summary>
        public string DocumentInboundDeliveryNumberForReturn { get; set; }
        public string DocumentInboundDeliveryLineItemOrderNumberForReturn { get; set; }
        public string DocumentReturnToSupplierOrderNumberForReturn { get; set; }
        public string DocumentReturnToSupplierOrderLineItemOrderNumberForReturn { get; set; }
        public Nullable<System.Guid> ProductBatchGuid { get; set; }
    }
}
