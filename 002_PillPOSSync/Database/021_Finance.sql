-- Finance: ProductScoreService (Product_Score), ReferentPriceService (Referent_Price) and the finance restores
-- (RestoreProductScore, RestoreProductPricing, RestoreProductPriceSales).
CREATE TABLE [dbo].[Product_Score] (
    [ProductID] int NOT NULL,
    [AnnualSales] decimal(18, 2) NULL,
    [Northwest5] decimal(18, 2) NULL,
    [North5] decimal(18, 2) NULL,
    [Northeast5] decimal(18, 2) NULL,
    [Metropol5] decimal(18, 2) NULL,
    [Midwest5] decimal(18, 2) NULL,
    [West5] decimal(18, 2) NULL,
    [SouthWest5] decimal(18, 2) NULL,
    [Mid5] decimal(18, 2) NULL,
    [South5] decimal(18, 2) NULL,
    [SouthEast5] decimal(18, 2) NULL,
    [East5] decimal(18, 2) NULL,
    [Mediterranean5] decimal(18, 2) NULL,
    [Aegean5] decimal(18, 2) NULL,
    [Blacksea5] decimal(18, 2) NULL,
    [DynamicCategory] nvarchar(10) NULL,
    [StaticCategory] nvarchar(10) NULL,
    [StoreCount] int NULL,
    [RowVersion] bigint NULL,
    [IsSent] bit NULL,
    [IsError] bit NULL
)
GO
-- ReferentPriceService writes row_version and reads MAX(RowVersion).
CREATE TABLE [dbo].[Referent_Price] (
    [store_id] nvarchar(30) NOT NULL,
    [item_id] nvarchar(30) NOT NULL,
    [price] decimal(18, 2) NULL,
    [start_date] datetime NULL,
    [end_date] datetime NULL,
    [is_passive] bit NULL,
    [row_version] bigint NULL
)
GO
CREATE TABLE [dbo].[ProductScore] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [RowVersionValue] bigint NOT NULL,
    [ProductId] uniqueidentifier NULL,
    [TaxInPrice] decimal(18, 2) NULL,
    [TaxOutPrice] decimal(18, 2) NULL,
    [TaxPercent] decimal(18, 2) NULL
)
GO
CREATE PROCEDURE [dbo].[GetLastCinchVersion_ProductScore]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductScore]
GO
-- RestoreProductScore clears the broken mark of a service's documents for the restored product.
CREATE TABLE [dbo].[document] (
    [broken] nvarchar(50) NULL,
    [isBroken] bit NULL,
    [serviceId] int NULL,
    [relatedServiceId] int NULL
)
GO
CREATE TABLE [dbo].[ProductPricing] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [RowVersionValue] bigint NOT NULL,
    [AddAmount] decimal(18, 2) NULL,
    [CompanyId] int NULL,
    [DifferenceAmount] decimal(18, 2) NULL,
    [FromAmount] decimal(18, 2) NULL,
    [ProductServiceType] int NULL,
    [PurchasesPrice] decimal(18, 2) NULL,
    [PurchasesPriceType] int NULL,
    [SalesPrice] decimal(18, 2) NULL,
    [SalesPriceType] int NULL,
    [ToAmount] decimal(18, 2) NULL,
    [Timestamp] datetime NULL
)
GO
CREATE PROCEDURE [dbo].[GetLastCinchVersion_ProductPricing]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductPricing]
GO
CREATE TABLE [dbo].[ProductPriceSales] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [RowVersionValue] bigint NOT NULL,
    [CompanyId] int NULL,
    [CalcSalePriceFromAmount] decimal(18, 2) NULL,
    [CalcSalesPriceType] int NULL,
    [GroupId] int NULL,
    [MinSalePriceFromAmount] decimal(18, 2) NULL,
    [ProductDiscountValue] decimal(18, 2) NULL,
    [ProductId] int NULL,
    [ProductName] nvarchar(255) NULL,
    [SalePriceFromAmount] decimal(18, 2) NULL,
    [SalesPrice] decimal(18, 2) NULL,
    [SalesPriceType] int NULL,
    [Timestamp] datetime NULL
)
GO
CREATE TABLE [dbo].[ProductPriceSalesCondition] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductPriceSalesId] uniqueidentifier NULL,
    [ConditionProductGroupId] int NULL,
    [ConditionProductId] int NULL,
    [FromCount] decimal(18, 3) NULL
)
GO
CREATE PROCEDURE [dbo].[GetLastCinchVersion_ProductPriceSales]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductPriceSales]
GO
