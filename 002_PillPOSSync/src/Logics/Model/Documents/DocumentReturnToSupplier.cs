/*
 * Models a return-to-supplier document header with its line items in a list, a signing state and
 * stored totals, inheriting from BaseEntity. DataAnnotations StringLength attributes cap several
 * text fields.
 */
namespace Pill.POS.Sync.Logics.Model.Documents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    
    public class DocumentReturnToSupplier : BaseEntity
    {
        public System.Guid DocumentReturnToSupplierGuid { get; set; }
        [StringLength(30)]
        public string ShopSapCode { get; set; }
        public System.DateTime DocumentDate { get; set; }
        public long DocumentNumber { get; set; }
        public long DocumentReturnToSupplierOrderNumber { get; set; }
        public Nullable<System.Guid> DocumentInboundDeliveryOrderGuid { get; set; }
        [StringLength(15)]
        public string DocumentInboundDeliveryOrderNumber { get; set; }
        public System.Guid PosStoreFromGuid { get; set; }
        [StringLength(30)]
        public string CashierName { get; set; }
        public Nullable<System.DateTime> SignedDate { get; set; }
        /// <summary>
        /// The nullable bool allows three states (true, false or unset), and SignedDate is held
        /// apart as its own nullable value.
        /// </summary>
        public Nullable<bool> IsSigned { get; set; }
        public List<DocumentReturnToSupplierLineItem> DocumentReturnToSupplierLineItemList { get; set; }
        /// <summary>
        /// The count and totals are plain stored values, and nothing in this class computes them
        /// from DocumentReturnToSupplierLineItemList.
        /// </summary>
        public int ItemsCount { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
    }
}
