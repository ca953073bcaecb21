/*
 * Holds a storage movement document, which moves goods from one POS store to another, and its line
 * items. Each line points back to its header through DocumentStorageMovementGuid. The constructor
 * tags every new header with the storage-movement document class.
 */
using Pill.POS.Sync.Logics.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentStorageMovement : BaseEntity
    {
        public Guid DocumentStorageMovementGuid { get; set; }


        public string ShopSapCode { get; set; }

        public DateTime DocumentDate { get; set; }
        public long DocumentNumber { get; set; }
        public Guid PosStoreFromGuid { get; set; }
        public Guid PosStoreToGuid { get; set; }
        public string CashierName { get; set; }
        public DateTime? SignedDate { get; set; }
        public bool? IsSigned { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Nothing here derives ItemsCount, TotalSales or TotalCost from this list or keeps them in
        /// step with it.
        /// </summary>
        public List<DocumentStorageMovementLineItem> DocumentStorageMovementLineItemList { get; set; }
        public int ItemsCount { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }

        public DocumentStorageMovement()
        {
            // Cast to int to fit the inherited DocumentClassType.
            DocumentClassType = (int)Logics.Enums.DocumentClassType.StorageMovement;
        }
    }
    public class DocumentStorageMovementLineItem : AuditEntity
    {
        public Guid DocumentStorageMovementLineItemGuid { get; set; }

        /// <summary>
        /// Set this to the owning header's DocumentStorageMovementGuid; nothing here fills it in
        /// when a line is added.
        /// </summary>
        public Guid DocumentStorageMovementGuid { get; set; }
        public int OrderNumber { get; set; }

        public string ProductDisplayName { get; set; }
        public Guid ProductGuid { get; set; }
        public string ProductBatchSapCode { get; set; }
        public Guid ProductBatchGuid { get; set; }
        public string ProductBatchCode { get; set; }
        public decimal Quantity { get; set; }
        public Guid ProductUnitGuid { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        public decimal UnitNumerator { get; set; }
        public decimal UnitDenominator { get; set; }
        public Guid ProductUnitInfoGuid { get; set; }
        public Guid BatchOperationInGuid { get; set; }
       
    }
}
