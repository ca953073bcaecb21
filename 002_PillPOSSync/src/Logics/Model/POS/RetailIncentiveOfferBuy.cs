/*
 * Data shapes for the buy side of a retail incentive offer. An offer-buy holds a list of product
 * groups, and each group holds a list of products. Each level points back to its parent through a
 * Guid key. No logic lives here; validation comes only from data-annotation attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.POS
{
    public class RetailIncentiveOfferBuy
    {
        public Guid RetailIncentiveOfferBuyGuid { get; set; }
        public Guid RetailIncentiveOfferGuid { get; set; }
        [Required]
        public char AndOrBusinessRuleExpressionTypeCode { get; set; }
        /// <summary>
        /// Nullable, so an offer-buy may carry no minimum amount; each product group also has its
        /// own RequirementMinimumAmount.
        /// </summary>
        public decimal? RequirementMinimumAmount { get; set; }
        public List<RetailIncentiveOfferBuyProductGroup> RetailIncentiveOfferBuyProductGroupList { get; set; }
    }

    public class RetailIncentiveOfferBuyProductGroup
    {
        /// <summary>
        /// No member is 0, so a group whose code is never set holds an unnamed value of 0.
        /// </summary>
        public enum RetailBonusBuyProductSelectionCondition
        {
            p1 = 1,
            p2 = 2
        }
        /// <summary>
        /// Members are declared out of numeric order; p0 = 0 is the value a new group gets by
        /// default.
        /// </summary>
        public enum RetailIncentiveOfferDiscountType
        {
            p2 = 2,
            p3 = 3,
            p4 = 4,
            p0 = 0
        }

        public Guid RetailIncentiveOfferBuyProductGroupGuid { get; set; }
        public Guid RetailIncentiveOfferBuyGuid { get; set; }
        public decimal RequirementQuantityDecimalValue { get; set; }
        public RetailBonusBuyProductSelectionCondition RetailBonusBuyProductSelectionConditionCode { get; set; }
        public RetailIncentiveOfferDiscountType RetailIncentiveOfferDiscountTypeCode { get; set; }
        public decimal? DiscountPercent { get; set; }
        public decimal? SalesPriceBaseQuantity { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? PriceAmount { get; set; }
        public decimal? RequirementMinimumAmount { get; set; }
        public List<RetailIncentiveOfferBuyProductGroupProduct> RetailIncentiveOfferBuyProductGroupProductList { get; set; }
    }
}
