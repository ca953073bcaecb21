/*
 * Describes one line of a check: the product and batch sold, its quantity and unit, its sale,
 * discount and cost prices, amounts and totals, and an optional discount record. DocumentCheckGuid
 * ties the line to its check.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheckLineItem : AuditEntity
    {
        public Guid DocumentCheckLineItemGuid { get; set; }
        public Guid DocumentCheckGuid { get; set; }
        public int OrderNumber { get; set; }

        [StringLength(500)]
        public string ProductDisplayName { get; set; }
        public Guid ProductGuid { get; set; }

        /// <summary>
        /// Required with 1 to 30 characters, so validation rejects a null or empty batch SAP code.
        /// ProductBatchCode below follows the same rule.
        /// </summary>
        [StringLength(30, MinimumLength = 1)]
        [Required]
        public string ProductBatchSapCode { get; set; }
        public Guid ProductBatchGuid { get; set; }

        [StringLength(30, MinimumLength = 1)]
        [Required]
        public string ProductBatchCode { get; set; }
        public decimal Quantity { get; set; }

        public Guid ProductUnitGuid { get; set; }
        public decimal PriceSales { get; set; }
        public decimal PriceDiscount { get; set; }
        public decimal PriceCost { get; set; }
        public decimal AmountSales { get; set; }
        public decimal AmountSalesVat { get; set; }
        /// <summary>
        /// Nullable key, so a line may carry no discount; Discount holds the linked record.
        /// </summary>
        public Guid? DocumentCheckLineItemDiscountGuid { get; set; }
        public DocumentCheckLineItemDiscount Discount { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        public decimal? UnitNumerator { get; set; }
        public decimal? UnitDenominator { get; set; }
        public decimal? Score { get; set; }
        public string ProductLabel { get; set; }
    }
}
