/*
 * Upsert SQL for the POS data received from the head office: the parts of a retail incentive
 * offer, stop-list items and till notifications. Each text checks whether a row with the incoming
 * guid exists. If it does, it overwrites every listed column; if not, it inserts a new row. The
 * caller must bind every @ parameter the text uses. On update, a column bound to DBNull is stored
 * as NULL rather than keeping its old value.
 */
namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// SQL of the POS services (retail incentives, stop list, notifications).
    /// </summary>
    public static class SqlCommands
    {
        /// <summary>
        /// The offer row, keyed by RetailIncentiveOfferGuid. Its RetailIncentiveGuid points to the
        /// parent incentive, and the update rewrites that link too.
        /// </summary>
        public const string RetailIncentiveOffer = @"
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER] WHERE RetailIncentiveOfferGuid = @RetailIncentiveOfferGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER] SET RetailIncentiveGuid = @RetailIncentiveGuid, ID = @ID,
        AlternativeRetailIncentiveOfferID = @AlternativeRetailIncentiveOfferID, CategoryCode = @CategoryCode, TargetTypeCode = @TargetTypeCode,
        ActivationStatusCode = @ActivationStatusCode, GrantingMaximumNumberValue = @GrantingMaximumNumberValue, Description = @Description
    WHERE RetailIncentiveOfferGuid = @RetailIncentiveOfferGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER] (RetailIncentiveOfferGuid, RetailIncentiveGuid, ID, AlternativeRetailIncentiveOfferID,
        CategoryCode, TargetTypeCode, ActivationStatusCode, GrantingMaximumNumberValue, Description)
    VALUES (@RetailIncentiveOfferGuid, @RetailIncentiveGuid, @ID, @AlternativeRetailIncentiveOfferID,
        @CategoryCode, @TargetTypeCode, @ActivationStatusCode, @GrantingMaximumNumberValue, @Description)";

        /// <summary>
        /// A buy condition of an offer. It points to the offer through RetailIncentiveOfferGuid and
        /// holds the rule expression code and a minimum amount.
        /// </summary>
        public const string RetailIncentiveOfferBuy = @"
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY] WHERE RetailIncentiveOfferBuyGuid = @RetailIncentiveOfferBuyGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY] SET RetailIncentiveOfferGuid = @RetailIncentiveOfferGuid,
        AndOrBusinessRuleExpressionTypeCode = @AndOrBusinessRuleExpressionTypeCode, RequirementMinimumAmount = @RequirementMinimumAmount
    WHERE RetailIncentiveOfferBuyGuid = @RetailIncentiveOfferBuyGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY] (RetailIncentiveOfferBuyGuid, RetailIncentiveOfferGuid, AndOrBusinessRuleExpressionTypeCode,
        RequirementMinimumAmount)
    VALUES (@RetailIncentiveOfferBuyGuid, @RetailIncentiveOfferGuid, @AndOrBusinessRuleExpressionTypeCode, @RequirementMinimumAmount)";

        /// <summary>
        /// A product group under a buy condition, linked through RetailIncentiveOfferBuyGuid. It
        /// carries the discount terms: type code, percent, amount, price and base quantity. It also
        /// has a RequirementMinimumAmount of its own, besides the one on the buy row.
        /// </summary>
        public const string RetailIncentiveOfferBuyProductGroup = @"
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP] WHERE RetailIncentiveOfferBuyProductGroupGuid = @RetailIncentiveOfferBuyProductGroupGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP] SET RetailIncentiveOfferBuyGuid = @RetailIncentiveOfferBuyGuid,
        RequirementQuantityDecimalValue = @RequirementQuantityDecimalValue,
        RetailBonusBuyProductSelectionConditionCode = @RetailBonusBuyProductSelectionConditionCode,
        RetailIncentiveOfferDiscountTypeCode = @RetailIncentiveOfferDiscountTypeCode, DiscountPercent = @DiscountPercent,
        SalesPriceBaseQuantity = @SalesPriceBaseQuantity, DiscountAmount = @DiscountAmount, PriceAmount = @PriceAmount,
        RequirementMinimumAmount = @RequirementMinimumAmount
    WHERE RetailIncentiveOfferBuyProductGroupGuid = @RetailIncentiveOfferBuyProductGroupGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP] (RetailIncentiveOfferBuyProductGroupGuid, RetailIncentiveOfferBuyGuid,
        RequirementQuantityDecimalValue, RetailBonusBuyProductSelectionConditionCode, RetailIncentiveOfferDiscountTypeCode, DiscountPercent,
        SalesPriceBaseQuantity, DiscountAmount, PriceAmount, RequirementMinimumAmount)
    VALUES (@RetailIncentiveOfferBuyProductGroupGuid, @RetailIncentiveOfferBuyGuid,
        @RequirementQuantityDecimalValue, @RetailBonusBuyProductSelectionConditionCode, @RetailIncentiveOfferDiscountTypeCode, @DiscountPercent,
        @SalesPriceBaseQuantity, @DiscountAmount, @PriceAmount, @RequirementMinimumAmount)";

        /// <summary>
        /// A product in a buy product group, given by InternalID, StandardID and UnitCode. It links
        /// upward through RetailIncentiveOfferBuyProductGroupGuid.
        /// </summary>
        public const string RetailIncentiveOfferBuyProductGroupProduct = @"
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP_PRODUCT] WHERE RetailIncentiveOfferBuyProductGroupProductGuid = @RetailIncentiveOfferBuyProductGroupProductGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP_PRODUCT] SET RetailIncentiveOfferBuyProductGroupGuid = @RetailIncentiveOfferBuyProductGroupGuid,
        InternalID = @InternalID, StandardID = @StandardID, UnitCode = @UnitCode
    WHERE RetailIncentiveOfferBuyProductGroupProductGuid = @RetailIncentiveOfferBuyProductGroupProductGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP_PRODUCT] (RetailIncentiveOfferBuyProductGroupProductGuid,
        RetailIncentiveOfferBuyProductGroupGuid, InternalID, StandardID, UnitCode)
    VALUES (@RetailIncentiveOfferBuyProductGroupProductGuid, @RetailIncentiveOfferBuyProductGroupGuid, @InternalID, @StandardID, @UnitCode)";

        /// <summary>
        /// Same shape as the buy product row, but it links to a get product group through
        /// RetailIncentiveOfferGetProductGroupGuid; no SQL for that parent table is included here.
        /// </summary>
        public const string RetailIncentiveOfferGetProductGroupProduct = @"
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP_PRODUCT] WHERE RetailIncentiveOfferGetProductGroupProductGuid = @RetailIncentiveOfferGetProductGroupProductGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP_PRODUCT] SET RetailIncentiveOfferGetProductGroupGuid = @RetailIncentiveOfferGetProductGroupGuid,
        InternalID = @InternalID, StandardID = @StandardID, UnitCode = @UnitCode
    WHERE RetailIncentiveOfferGetProductGroupProductGuid = @RetailIncentiveOfferGetProductGroupProductGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP_PRODUCT] (RetailIncentiveOfferGetProductGroupProductGuid,
        RetailIncentiveOfferGetProductGroupGuid, InternalID, StandardID, UnitCode)
    VALUES (@RetailIncentiveOfferGetProductGroupProductGuid, @RetailIncentiveOfferGetProductGroupGuid, @InternalID, @StandardID, @UnitCode)";

        public const string ProductStopListItem = @"
IF EXISTS (SELECT 1 FROM [dbo].[ProductStopListGroupDayItem] WHERE ProductStopListItemGuid = @ProductStopListItemGuid)
    UPDATE [dbo].[ProductStopListGroupDayItem] SET BusinessPartnerSapCode = @BusinessPartnerSapCode, ProductSapCode = @ProductSapCode,
        ProductGuid = @ProductGuid, ProductBatchSapCode = @ProductBatchSapCode, RowVersion = @RowVersionValue
    WHERE ProductStopListItemGuid = @ProductStopListItemGuid
ELSE
    INSERT INTO [dbo].[ProductStopListGroupDayItem] (ProductStopListItemGuid, BusinessPartnerSapCode, ProductSapCode, ProductGuid,
        ProductBatchSapCode, RowVersion)
    VALUES (@ProductStopListItemGuid, @BusinessPartnerSapCode, @ProductSapCode, @ProductGuid, @ProductBatchSapCode, @RowVersionValue)";

        public const string PosNotification = @"
IF EXISTS (SELECT 1 FROM [dbo].[PosNotification] WHERE PosNotificationGuid = @PosNotificationGuid)
    UPDATE [dbo].[PosNotification] SET NotificationContent = @NotificationContent, DateFrom = @DateFrom, DateTo = @DateTo,
        RowVersion = @RowVersionValue
    WHERE PosNotificationGuid = @PosNotificationGuid
ELSE
    INSERT INTO [dbo].[PosNotification] (PosNotificationGuid, NotificationContent, DateFrom, DateTo, RowVersion)
    VALUES (@PosNotificationGuid, @NotificationContent, @DateFrom, @DateTo, @RowVersionValue)";
    }
}
