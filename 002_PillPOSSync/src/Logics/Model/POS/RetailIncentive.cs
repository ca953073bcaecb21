using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.POS
{
    /// <summary>
    /// The three list properties are never initialized, so code reading a freshly built instance
    /// must handle null lists. The annotations only take effect when a DataAnnotations validator is
    /// run.
    /// </summary>
    public class RetailIncentive : BaseEntity
    {
        // OutCome 2001. OutType GUIDv01 RetailIncentiveGuid Y
        public System.Guid RetailIncentiveGuid { get; set; }

        // OutCome 2011. OutType NormalizedString RetailEventID Y
        [Required]
        [StringLength(10)]
        public string RetailEventID { get; set; }

        // OutCome 2021. OutType NumericalValue TypeCode Y
        public int TypeCode { get; set; }

        // OutCome 2022. OutType NumericalValue RetailEventTypeCode Y
        public RetailEventType RetailEventTypeCode { get; set; }

        // OutCome 2071. OutType String PlanningCurrencyCode Y
        public string PlanningCurrencyCode { get; set; }

        // OutCome 2141. OutType Date StartDate Y
        public System.DateTime StartDate { get; set; }

        // OutCode 2142. OutType Date EndDate Y
        public System.DateTime EndDate { get; set; }

        // OutCode 2181. OutType LanguageIndependentText Description N
        [StringLength(40)]
        public string Description { get; set; }

        // OutCode 2251. OutType NormalizedString RetailIncentiveReceivingStore N
        [StringLength(20)]
        public string RetailIncentiveReceivingStore { get; set; }

        // add list
        public List<RetailIncentiveOffer> RetailIncentiveOfferList { get; set; }

        /// <summary>
        /// The offer list is left null here rather than set to an empty list.
        /// </summary>
        public RetailIncentive()
        {
        }

        /// <summary>
        /// Each member carries an explicit code, and that number is what an int conversion yields.
        /// Change a number only if every consumer changes with it. There is no member for 0, so an
        /// unset property holds an undefined value.
        /// </summary>
        public enum RetailEventType
        {
            ALL_ITEM_DISCOUNT = 2001,
            CATEGORY_GROUP_DISCOUNT = 2002,
            BUY_X_PAY_Y = 3001,
            CUP_CASH_BACK_REDEMTION_X_Y = 3002,
            NORMAL_BONUS_BUY = 4001,
            MIX_AND_MATCH = 5001,
        }
    }


    /// <summary>
    /// ID and AlternativeRetailIncentiveOfferID allow 36 characters, the length of a Guid written
    /// in its default hyphenated text form.
    /// </summary>
    public class RetailIncentiveOffer
    {
        // OutCode 2002. OutType GUIDv01 RetailIncentiveOfferGuid Y
        public System.Guid RetailIncentiveOfferGuid { get; set; }

        // OutCode 2002. OutType GUIDv01 RetailIncentiveGuid Y
        public System.Guid RetailIncentiveGuid { get; set; }

        // OutCode 2003. OutType NormalizedString ID Y
        [Required]
        [StringLength(36)]
        public string ID { get; set; }

        // OutCode 2009. OutType NormalizedString AlternativeRetailIncentiveOfferID Y
        [Required]
        [StringLength(36)]
        public string AlternativeRetailIncentiveOfferID { get; set; }

        // OutCode 2022. OutType NumericalValue CategoryCode Y
        public int CategoryCode { get; set; }

        // OutCode {2011,2013,2014,2015,2018}. OutType NumericalValue (4. Product + Sales Franchise) TargetTypeCode Y
        public RetailIncentiveOfferTargetType TargetTypeCode { get; set; }

        // OutCode 2023. OutType NumericalValue  ActivationStatusCode Y
        public RetailIncentiveOfferActivationStatus ActivationStatusCode { get; set; }

        // OutCode 2038. OutType NumericalValue GrantingMaximumNumberValue N
        public int? GrantingMaximumNumberValue { get; set; }

        // OutCode 2181. OutType LanguageIndependentText Description Y
        [Required]
        [StringLength(40)]
        public string Description { get; set; }

        // add list
        public List<RetailIncentiveOfferBuy> RetailIncentiveOfferBuyList { get; set; }

        // add list
        public List<RetailIncentiveOfferGet> RetailIncentiveOfferGetList { get; set; }

        /// <summary>
        /// The codes 1, 2 and 4 leave 3 undefined. Without a Flags attribute, combined values are
        /// not named members. The default of 0 is also undefined.
        /// </summary>
        public enum RetailIncentiveOfferActivationStatus
        {
            NOT_ACTIVE = 1,
            FOR_CERTAIN_PERIOD = 2,
            ACTIVE = 4
        }

        /// <summary>
        /// Neither member is 0, so a TargetTypeCode that is never assigned holds an undefined
        /// value.
        /// </summary>
        public enum RetailIncentiveOfferTargetType
        {
            Product = 1,
            Product_SalesFranchise = 2,
        }

        public RetailIncentiveOffer()
        {
        }
    }

    public class RetailIncentiveOfferGet
    {
        // OutCode 2. OutType GUIDv01 RetailIncentiveOfferGetGuid Y
        public System.Guid RetailIncentiveOfferGetGuid { get; set; }

        // OutCode 2. OutType GUIDv01 RetailIncentiveOfferGuid Y
        public System.Guid RetailIncentiveOfferGuid { get; set; }

        // OutCode 2026 OutType AndOrBusinessRuleExpressionType AndOrBusinessRuleExpressionTypeCode Y
        [Required]
        public char AndOrBusinessRuleExpressionTypeCode { get; set; }

        /// <summary>
        /// This code cannot be null, unlike the nullable discount type on the product group. A
        /// reward always carries some value, which is 0 if it is never assigned.
        /// </summary>
        public RetailIncentiveOfferDiscountType RetailIncentiveOfferDiscountTypeCode { get; set; }

        public decimal? PriceAmount { get; set; }
        
        // OutCode 2029 O OutType NormalizedString RetailIncentiveOfferConditionCode
        [StringLength(3)]
        public string RetailIncentiveOfferConditionCode { get; set; }

        // OutCode 2030 O OutType Percent DiscountPercent
        public decimal? DiscountPercent { get; set; }

        // add list
        public List<RetailIncentiveOfferGetProductGroup> RetailIncentiveOfferGetProductGroupList { get; set; }

        /// <summary>
        /// This enum has the same numbers as the one nested in RetailIncentiveOfferGetProductGroup,
        /// but the two are distinct types. Moving a value between them needs an explicit cast, and
        /// that cast depends on the numbers staying equal.
        /// </summary>
        public enum RetailIncentiveOfferDiscountType
        {
            Percent_discount = 2,
            Amount_discount = 3,
            Special_Price = 4,
        }
    }

    public class RetailIncentiveOfferGetProductGroup
    {
        public System.Guid RetailIncentiveOfferGetProductGroupGuid { get; set; }
        public System.Guid RetailIncentiveOfferGetGuid { get; set; }

        public IntervalBoundaryType IntervalBoundaryTypeCode { get; set; }

        public decimal? GrantedQuantityLowerBoundaryDecimalValue { get; set; }

        public decimal? GrantedQuantityUpperBoundaryDecimalValue { get; set; }

        public RetailBonusBuyProductSelectionCondition RetailBonusBuyProductSelectionConditionCode { get; set; }

        /// <summary>
        /// This is nullable, so a group may leave the discount type unset instead of holding an
        /// undefined 0.
        /// </summary>
        public RetailIncentiveOfferDiscountType? RetailIncentiveOfferDiscountTypeCode { get; set; }

        public decimal? DiscountPercent { get; set; }

        [StringLength(3)]
        public string RetailIncentiveOfferConditionCode { get; set; }

        public decimal? SalesPriceBaseQuantity { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? PriceAmount { get; set; }

        // add list
        public List<RetailIncentiveOfferGetProductGroupProduct> RetailIncentiveOfferGetProductGroupProductList { get; set; }

        /// <summary>
        /// The codes are sparse and out of order, and 0 is not a member. Compare by member and
        /// never by ordering.
        /// </summary>
        public enum IntervalBoundaryType
        {
            None = 1,
            BelowLowerOrEqualToUpperBound = 9,
            Almost = 7,
            BelowOrEqualToUpperBound = 4,
        }

        public enum RetailBonusBuyProductSelectionCondition
        {
            F1 = 1, // dosyada F1 ve M2 var
            M2 = 2,
        }

        /// <summary>
        /// This duplicates the enum in RetailIncentiveOfferGet. Keep both sets of numbers
        /// identical, or casts between them will map values to the wrong member.
        /// </summary>
        public enum RetailIncentiveOfferDiscountType
        {
            Percent_discount = 2,
            Amount_discount = 3,
            Special_Price = 4,
        }
    }
}
