/*
 * Plain data classes for a stock-taking document: a header holding a list of line items, each line
 * linked back through its DocumentStockTakingGuid. Both derive from AuditEntity. The header and
 * each line carry paired Stock and Fact quantities or totals at sales and cost prices. Nothing
 * here computes or checks these values; the DataAnnotations attributes take effect only when a
 * validator runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    /// <summary>
    /// ItemsCount and the header totals are settable on their own and are not kept in step with the
    /// line list by this class.
    /// </summary>
    public class DocumentStockTaking : AuditEntity
    {
        #region Properties

        public System.Guid DocumentStockTakingGuid { get; set; }

        public string ShopSapCode { get; set; }

        public DateTime DocumentDate { get; set; }

        public long DocumentNumber { get; set; }

        public Guid PosStoreGuid { get; set; }

        public string CashierName { get; set; }

        public DateTime? SignedDate { get; set; }

        public bool? IsSigned { get; set; }

        /// <summary>
        /// The length limit is checked only during DataAnnotations validation; setting a longer
        /// string directly is not rejected.
        /// </summary>
        [StringLength(1020)]
        public string Note { get; set; }

        /// <summary>
        /// Required rejects a null list but accepts an empty one.
        /// </summary>
        [Required]
        public List<DocumentStockTakingLineItem> DocumentStockTakingLineItemList { get; set; }

        /// <summary>
        /// Required never fails on an int or decimal, since a value type cannot be null.
        /// </summary>
        [Required]
        public int ItemsCount { get; set; }

        [Required]
        public decimal TotalSalesStock { get; set; }

        [Required]
        public decimal TotalSalesFact { get; set; }

        public decimal TotalCostStock { get; set; }

        public decimal TotalCostFact { get; set; }

        public Guid? DocumentCheckSaleGuid { get; set; }

        public Guid? DocumentCheckReturnGuid { get; set; }


        #endregion
    }


    public class DocumentStockTakingLineItem : AuditEntity
    {

        #region Properties

        public System.Guid DocumentStockTakingLineItemGuid { get; set; }

        /// <summary>
        /// Holds the parent header's DocumentStockTakingGuid.
        /// </summary>
        public System.Guid DocumentStockTakingGuid { get; set; }

        public int OrderNumber { get; set; }

        public string ProductDisplayName { get; set; }

        public Guid ProductGuid { get; set; }

        public string ProductBatchSapCode { get; set; }

        public Guid? ProductBatchGuid { get; set; }

        public string ProductBatchCode { get; set; }

        public decimal QuantityStock { get; set; }

        public decimal QuantityFact { get; set; }

        public Guid ProductUnitGuid { get; set; }

        public decimal TotalSalesStock { get; set; }

        public decimal TotalSalesFact { get; set; }

        public decimal TotalCostStock { get; set; }

        public decimal TotalCostFact { get; set; }

        public decimal? UnitNumerator { get; set; }

        public decimal? UnitDenominator { get; set; }

        public Guid? ProductUnitInfoGuid { get; set; }

        public decimal PriceCost { get; set; }

        public decimal PriceSales { get; set; }


        public String Series { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        #endregion

    }
}
