/*
 * Plain data model for one batch stock movement, filled from the API's JSON and written column for
 * column into the local BatchOperation table by BatchOperationRestoreService.
 */
using System;

namespace Pill.POS.Sync.Logics.Model
{
    public class BatchOperation
    {
        /// <summary>
        /// Id is not in that service's INSERT column list, so any value read from JSON here is not
        /// stored.
        /// </summary>
        public int Id { get; set; }
        public System.Guid BatchOperationGuid { get; set; }
        public Nullable<decimal> QuantityIn { get; set; }
        public Nullable<decimal> QuantityOut { get; set; }
        public System.Guid ProductBatchGuid { get; set; }
        public string ProductBatchCode { get; set; }
        public string ShopSapCode { get; set; }
        public Nullable<System.DateTime> AddDateTime { get; set; }
        public Nullable<System.DateTime> ActivateDateTime { get; set; }
        public Nullable<System.Guid> DocumentId { get; set; }
        public Nullable<int> DocumentType { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public Nullable<System.Guid> PosStoreGuid { get; set; }
        public decimal UnitNumerator { get; set; }
        public decimal UnitDenominator { get; set; }
        public System.Guid ProductUnitInfoGuid { get; set; }
        /// <summary>
        /// BatchOperationRestoreService uses the local MAX of this column to choose what to request
        /// next, so each stored row keeps the server's value.
        /// </summary>
        public long RowVersionValue { get; set; }
        /// <summary>
        /// Nullable, so a missing value is inserted as SQL NULL.
        /// </summary>
        public Nullable<int> GCRecord { get; set; }
    }
}
