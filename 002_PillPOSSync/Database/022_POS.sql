-- POS: assortment exclusions (AssortmentExclusionService, AssortmentExclusionRestoreService), stop list, notifications,
-- retail incentives (RetailIncentiveService and the offer services, SqlCommands), product orders (ProductOrderService,
-- ProductOrderRestoreService).
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'Doc') EXEC('CREATE SCHEMA Doc')
GO
-- OperationDateTime: NULL = changed on the till and not yet sent.
CREATE TABLE [dbo].[AssortmentExclusion] (
    [AssortmentExclusionGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ShopSapCode] nvarchar(30) NULL,
    [ItemSapCode] nvarchar(30) NULL,
    [RelatedShopSapCode] nvarchar(30) NULL,
    [DateBegin] datetime NULL,
    [DateEnd] datetime NULL,
    [ProductGuid] uniqueidentifier NULL,
    [RowVersionValue] bigint NOT NULL DEFAULT ((0)),
    [OperationDateTime] datetime NULL
)
GO
CREATE PROCEDURE [dbo].[ExportAssortmentExclusion]
AS
SELECT * FROM [dbo].[AssortmentExclusion] WHERE OperationDateTime IS NULL
GO
CREATE PROCEDURE [dbo].[UpdateAssortmentExclusion]
    @ShopSapCode nvarchar(30), @ItemSapCode nvarchar(30), @RelatedShopSapCode nvarchar(30), @AssortmentExclusionGuid uniqueidentifier,
    @RowVersionValue bigint, @SetOperationDateTime datetime
AS
IF EXISTS (SELECT 1 FROM [dbo].[AssortmentExclusion] WHERE AssortmentExclusionGuid = @AssortmentExclusionGuid)
    UPDATE [dbo].[AssortmentExclusion] SET ShopSapCode = @ShopSapCode, ItemSapCode = @ItemSapCode, RelatedShopSapCode = @RelatedShopSapCode,
        RowVersionValue = @RowVersionValue, OperationDateTime = ISNULL(@SetOperationDateTime, GETDATE())
    WHERE AssortmentExclusionGuid = @AssortmentExclusionGuid
ELSE
    INSERT INTO [dbo].[AssortmentExclusion] (AssortmentExclusionGuid, ShopSapCode, ItemSapCode, RelatedShopSapCode, RowVersionValue, OperationDateTime)
    VALUES (@AssortmentExclusionGuid, @ShopSapCode, @ItemSapCode, @RelatedShopSapCode, @RowVersionValue, ISNULL(@SetOperationDateTime, GETDATE()))
GO
CREATE TABLE [dbo].[AssortmentExclusions] (
    [Id] int NOT NULL PRIMARY KEY,
    [ShopId] int NULL,
    [AssortmentId] int NULL,
    [ProductId] int NULL,
    [IsActive] bit NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[ProductStopListGroupDayItem] (
    [ProductStopListItemGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [BusinessPartnerSapCode] nvarchar(30) NULL,
    [ProductSapCode] nvarchar(30) NULL,
    [ProductGuid] uniqueidentifier NULL,
    [ProductBatchSapCode] nvarchar(50) NULL,
    [RowVersion] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[PosNotification] (
    [PosNotificationGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [NotificationContent] nvarchar(max) NULL,
    [DateFrom] datetime NULL,
    [DateTo] datetime NULL,
    [RowVersion] bigint NOT NULL
)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE] (
    [RetailIncentiveGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailEventID] nvarchar(10) NOT NULL,
    [TypeCode] int NULL,
    [RetailEventTypeCode] int NULL,
    [PlanningCurrencyCode] nvarchar(5) NULL,
    [StartDate] datetime NULL,
    [EndDate] datetime NULL,
    [Description] nvarchar(40) NULL,
    [RetailIncentiveReceivingStore] nvarchar(20) NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[RetailEvent] (
    [RetailEventID] nvarchar(10) NOT NULL PRIMARY KEY,
    [IsSyncFinished] bit NOT NULL DEFAULT ((0)),
    [FinishSyncDateTime] datetime NULL
)
GO
CREATE PROCEDURE [POS].[Procedure_Integration_SaveRetailIncentive]
    @RetailIncentiveGuid uniqueidentifier, @RetailEventID nvarchar(10), @TypeCode int, @RetailEventTypeCode int,
    @PlanningCurrencyCode nvarchar(5), @StartDate datetime, @EndDate datetime, @Description nvarchar(40),
    @RetailIncentiveReceivingStore nvarchar(20), @RetailIncentiveOfferList nvarchar(max) = NULL, @Note nvarchar(1020),
    @RowVersionValue bigint, @DocumentClassType int, @Deleted bit, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int
AS
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE] WHERE RetailIncentiveGuid = @RetailIncentiveGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE] SET RetailEventID = @RetailEventID, TypeCode = @TypeCode, RetailEventTypeCode = @RetailEventTypeCode,
        PlanningCurrencyCode = @PlanningCurrencyCode, StartDate = @StartDate, EndDate = @EndDate, Description = @Description,
        RetailIncentiveReceivingStore = @RetailIncentiveReceivingStore, RowVersionValue = @RowVersionValue
    WHERE RetailIncentiveGuid = @RetailIncentiveGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE] (RetailIncentiveGuid, RetailEventID, TypeCode, RetailEventTypeCode, PlanningCurrencyCode,
        StartDate, EndDate, Description, RetailIncentiveReceivingStore, RowVersionValue)
    VALUES (@RetailIncentiveGuid, @RetailEventID, @TypeCode, @RetailEventTypeCode, @PlanningCurrencyCode,
        @StartDate, @EndDate, @Description, @RetailIncentiveReceivingStore, @RowVersionValue)
IF EXISTS (SELECT 1 FROM [dbo].[RetailEvent] WHERE RetailEventID = @RetailEventID)
    UPDATE [dbo].[RetailEvent] SET IsSyncFinished = 0, FinishSyncDateTime = NULL WHERE RetailEventID = @RetailEventID
ELSE
    INSERT INTO [dbo].[RetailEvent] (RetailEventID, IsSyncFinished) VALUES (@RetailEventID, 0)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER] (
    [RetailIncentiveOfferGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveGuid] uniqueidentifier NOT NULL,
    [ID] nvarchar(36) NULL,
    [AlternativeRetailIncentiveOfferID] nvarchar(36) NULL,
    [CategoryCode] int NULL,
    [TargetTypeCode] int NULL,
    [ActivationStatusCode] int NULL,
    [GrantingMaximumNumberValue] int NULL,
    [Description] nvarchar(40) NULL
)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY] (
    [RetailIncentiveOfferBuyGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferGuid] uniqueidentifier NOT NULL,
    [AndOrBusinessRuleExpressionTypeCode] nchar(1) NULL,
    [RequirementMinimumAmount] decimal(18, 2) NULL
)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP] (
    [RetailIncentiveOfferBuyProductGroupGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferBuyGuid] uniqueidentifier NOT NULL,
    [RequirementQuantityDecimalValue] decimal(18, 3) NULL,
    [RetailBonusBuyProductSelectionConditionCode] int NULL,
    [RetailIncentiveOfferDiscountTypeCode] int NULL,
    [DiscountPercent] decimal(18, 2) NULL,
    [SalesPriceBaseQuantity] decimal(18, 3) NULL,
    [DiscountAmount] decimal(18, 2) NULL,
    [PriceAmount] decimal(18, 2) NULL,
    [RequirementMinimumAmount] decimal(18, 2) NULL
)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP_PRODUCT] (
    [RetailIncentiveOfferBuyProductGroupProductGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferBuyProductGroupGuid] uniqueidentifier NOT NULL,
    [InternalID] nvarchar(60) NULL,
    [StandardID] nvarchar(14) NULL,
    [UnitCode] nvarchar(3) NULL
)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET] (
    [RetailIncentiveOfferGetGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferGuid] uniqueidentifier NOT NULL,
    [AndOrBusinessRuleExpressionTypeCode] nchar(1) NULL,
    [RetailIncentiveOfferDiscountTypeCode] int NULL,
    [PriceAmount] decimal(18, 2) NULL,
    [RetailIncentiveOfferConditionCode] nvarchar(3) NULL,
    [DiscountPercent] decimal(18, 2) NULL
)
GO
CREATE PROCEDURE [POS].[Procedure_Integration_SaveRetailIncentiveOfferGet]
    @RetailIncentiveOfferGetGuid uniqueidentifier, @RetailIncentiveOfferGuid uniqueidentifier, @AndOrBusinessRuleExpressionTypeCode nchar(1),
    @RetailIncentiveOfferDiscountTypeCode int, @PriceAmount decimal(18, 2), @RetailIncentiveOfferConditionCode nvarchar(3),
    @DiscountPercent decimal(18, 2), @RetailIncentiveOfferGetProductGroupList nvarchar(max) = NULL
AS
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_GET] WHERE RetailIncentiveOfferGetGuid = @RetailIncentiveOfferGetGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET] SET RetailIncentiveOfferGuid = @RetailIncentiveOfferGuid,
        AndOrBusinessRuleExpressionTypeCode = @AndOrBusinessRuleExpressionTypeCode, RetailIncentiveOfferDiscountTypeCode = @RetailIncentiveOfferDiscountTypeCode,
        PriceAmount = @PriceAmount, RetailIncentiveOfferConditionCode = @RetailIncentiveOfferConditionCode, DiscountPercent = @DiscountPercent
    WHERE RetailIncentiveOfferGetGuid = @RetailIncentiveOfferGetGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_GET] (RetailIncentiveOfferGetGuid, RetailIncentiveOfferGuid, AndOrBusinessRuleExpressionTypeCode,
        RetailIncentiveOfferDiscountTypeCode, PriceAmount, RetailIncentiveOfferConditionCode, DiscountPercent)
    VALUES (@RetailIncentiveOfferGetGuid, @RetailIncentiveOfferGuid, @AndOrBusinessRuleExpressionTypeCode,
        @RetailIncentiveOfferDiscountTypeCode, @PriceAmount, @RetailIncentiveOfferConditionCode, @DiscountPercent)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP] (
    [RetailIncentiveOfferGetProductGroupGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferGetGuid] uniqueidentifier NOT NULL,
    [IntervalBoundaryTypeCode] int NULL,
    [GrantedQuantityLowerBoundaryDecimalValue] decimal(18, 3) NULL,
    [GrantedQuantityUpperBoundaryDecimalValue] decimal(18, 3) NULL,
    [RetailBonusBuyProductSelectionConditionCode] int NULL,
    [RetailIncentiveOfferDiscountTypeCode] int NULL,
    [DiscountPercent] decimal(18, 2) NULL,
    [RetailIncentiveOfferConditionCode] nvarchar(3) NULL,
    [SalesPriceBaseQuantity] decimal(18, 3) NULL,
    [DiscountAmount] decimal(18, 2) NULL,
    [PriceAmount] decimal(18, 2) NULL
)
GO
CREATE PROCEDURE [POS].[Procedure_Integration_SaveRetailIncentiveOfferGetProductGroup]
    @RetailIncentiveOfferGetProductGroupGuid uniqueidentifier, @RetailIncentiveOfferGetGuid uniqueidentifier, @IntervalBoundaryTypeCode int,
    @GrantedQuantityLowerBoundaryDecimalValue decimal(18, 3), @GrantedQuantityUpperBoundaryDecimalValue decimal(18, 3),
    @RetailBonusBuyProductSelectionConditionCode int, @RetailIncentiveOfferDiscountTypeCode int, @DiscountPercent decimal(18, 2),
    @RetailIncentiveOfferConditionCode nvarchar(3), @SalesPriceBaseQuantity decimal(18, 3), @DiscountAmount decimal(18, 2),
    @PriceAmount decimal(18, 2), @RetailIncentiveOfferGetProductGroupProductList nvarchar(max) = NULL
AS
IF EXISTS (SELECT 1 FROM [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP] WHERE RetailIncentiveOfferGetProductGroupGuid = @RetailIncentiveOfferGetProductGroupGuid)
    UPDATE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP] SET RetailIncentiveOfferGetGuid = @RetailIncentiveOfferGetGuid,
        IntervalBoundaryTypeCode = @IntervalBoundaryTypeCode, GrantedQuantityLowerBoundaryDecimalValue = @GrantedQuantityLowerBoundaryDecimalValue,
        GrantedQuantityUpperBoundaryDecimalValue = @GrantedQuantityUpperBoundaryDecimalValue,
        RetailBonusBuyProductSelectionConditionCode = @RetailBonusBuyProductSelectionConditionCode,
        RetailIncentiveOfferDiscountTypeCode = @RetailIncentiveOfferDiscountTypeCode, DiscountPercent = @DiscountPercent,
        RetailIncentiveOfferConditionCode = @RetailIncentiveOfferConditionCode, SalesPriceBaseQuantity = @SalesPriceBaseQuantity,
        DiscountAmount = @DiscountAmount, PriceAmount = @PriceAmount
    WHERE RetailIncentiveOfferGetProductGroupGuid = @RetailIncentiveOfferGetProductGroupGuid
ELSE
    INSERT INTO [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP] (RetailIncentiveOfferGetProductGroupGuid, RetailIncentiveOfferGetGuid,
        IntervalBoundaryTypeCode, GrantedQuantityLowerBoundaryDecimalValue, GrantedQuantityUpperBoundaryDecimalValue,
        RetailBonusBuyProductSelectionConditionCode, RetailIncentiveOfferDiscountTypeCode, DiscountPercent, RetailIncentiveOfferConditionCode,
        SalesPriceBaseQuantity, DiscountAmount, PriceAmount)
    VALUES (@RetailIncentiveOfferGetProductGroupGuid, @RetailIncentiveOfferGetGuid,
        @IntervalBoundaryTypeCode, @GrantedQuantityLowerBoundaryDecimalValue, @GrantedQuantityUpperBoundaryDecimalValue,
        @RetailBonusBuyProductSelectionConditionCode, @RetailIncentiveOfferDiscountTypeCode, @DiscountPercent, @RetailIncentiveOfferConditionCode,
        @SalesPriceBaseQuantity, @DiscountAmount, @PriceAmount)
GO
CREATE TABLE [POS].[PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP_PRODUCT] (
    [RetailIncentiveOfferGetProductGroupProductGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [RetailIncentiveOfferGetProductGroupGuid] uniqueidentifier NOT NULL,
    [InternalID] nvarchar(60) NULL,
    [StandardID] nvarchar(14) NULL,
    [UnitCode] nvarchar(3) NULL
)
GO
-- Product orders: IsSynced = 0 until ProductOrderService has posted them.
CREATE TABLE [Doc].[Header] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductOrderGuid] uniqueidentifier NOT NULL,
    [BusinessPartnerSapCode] nvarchar(30) NULL,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(255) NULL,
    [Quantity] int NOT NULL DEFAULT ((0)),
    [RowVersionValue] bigint NOT NULL DEFAULT ((0)),
    [IsSynced] bit NOT NULL DEFAULT ((0))
)
GO
CREATE PROCEDURE [dbo].[SpDC_GetHeaderForSyncProductOrder]
AS
SELECT * FROM [Doc].[Header] WHERE IsSynced = 0
GO
