-- Products: SyncProductService, the product references (unit info, analogs, additional barcodes), ProductRestoreService,
-- and ProductPack / ProductBatch that the MXIK check reads and updates.
-- erp.Product.RowVersion: NULL = changed on the till and not yet sent, 0 = sent, otherwise the head office version.
CREATE TABLE [erp].[Product] (
    [ProductGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(255) NULL,
    [ProductBarcode] nvarchar(50) NULL,
    [ProductBaseUnitGuid] uniqueidentifier NULL,
    [ProductFactoryGuid] uniqueidentifier NULL,
    [CountryGuid] uniqueidentifier NULL,
    [ProductCategoryGuid] uniqueidentifier NULL,
    [ProductGroupGuid] uniqueidentifier NULL,
    [ProductPharmacologicEffectGuid] uniqueidentifier NULL,
    [ProductInternationalNameGuid] uniqueidentifier NULL,
    [ProductFormGuid] uniqueidentifier NULL,
    [ProductUsingTypeGuid] uniqueidentifier NULL,
    [ProductReceiptTypeGuid] uniqueidentifier NULL,
    [ProductSavingTemperatureGuid] uniqueidentifier NULL,
    [ProductBrandGuid] uniqueidentifier NULL,
    [TnvedGuid] uniqueidentifier NULL,
    [ValidDayCount] int NOT NULL DEFAULT ((0)),
    [IsVatIncludedOnSales] bit NOT NULL DEFAULT ((0)),
    [IsTop50Product] bit NOT NULL DEFAULT ((0)),
    [StorageLocation] nvarchar(100) NULL,
    [QuickProduct] bit NOT NULL DEFAULT ((0)),
    [ProductClassCodeOFD] nvarchar(50) NULL,
    [AdditionalBarcode] nvarchar(50) NULL,
    [RowVersion] bigint NULL
)
GO
CREATE PROCEDURE [erp].[ProductMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersion), 0) FROM [erp].[Product]
GO
CREATE PROCEDURE [erp].[GetProductToSend]
AS
SELECT * FROM [erp].[Product] WHERE RowVersion IS NULL
GO
-- New products get RowVersion 0: SyncProductService sets the head office version after the prices are written.
CREATE PROCEDURE [Logic].[UpsertProduct]
    @ProductGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(255), @ProductBarcode nvarchar(50),
    @ProductBaseUnitGuid uniqueidentifier, @ProductFactoryGuid uniqueidentifier, @CountryGuid uniqueidentifier,
    @ProductCategoryGuid uniqueidentifier, @ProductGroupGuid uniqueidentifier, @ProductPharmacologicEffectGuid uniqueidentifier,
    @ProductInternationalNameGuid uniqueidentifier, @ProductFormGuid uniqueidentifier, @ProductUsingTypeGuid uniqueidentifier,
    @ProductReceiptTypeGuid uniqueidentifier, @ProductSavingTemperatureGuid uniqueidentifier, @ProductBrandGuid uniqueidentifier,
    @TnvedGuid uniqueidentifier, @ValidDayCount int, @IsVatIncludedOnSales bit, @IsTop50Product bit, @StorageLocation nvarchar(100),
    @QuickProduct bit, @ProductClassCodeOFD nvarchar(50), @AdditionalBarcode nvarchar(50), @ProductPriceSalesList nvarchar(max) = NULL,
    @Note nvarchar(1020), @RowVersionValue bigint, @DocumentClassType int, @Deleted bit, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int
AS
IF EXISTS (SELECT 1 FROM [erp].[Product] WHERE ProductGuid = @ProductGuid)
    UPDATE [erp].[Product] SET SapCode = @SapCode, Name = @Name, ProductBarcode = @ProductBarcode, ProductBaseUnitGuid = @ProductBaseUnitGuid,
        ProductFactoryGuid = @ProductFactoryGuid, CountryGuid = @CountryGuid, ProductCategoryGuid = @ProductCategoryGuid,
        ProductGroupGuid = @ProductGroupGuid, ProductPharmacologicEffectGuid = @ProductPharmacologicEffectGuid,
        ProductInternationalNameGuid = @ProductInternationalNameGuid, ProductFormGuid = @ProductFormGuid,
        ProductUsingTypeGuid = @ProductUsingTypeGuid, ProductReceiptTypeGuid = @ProductReceiptTypeGuid,
        ProductSavingTemperatureGuid = @ProductSavingTemperatureGuid, ProductBrandGuid = @ProductBrandGuid, TnvedGuid = @TnvedGuid,
        ValidDayCount = @ValidDayCount, IsVatIncludedOnSales = @IsVatIncludedOnSales, IsTop50Product = @IsTop50Product,
        StorageLocation = @StorageLocation, QuickProduct = @QuickProduct, ProductClassCodeOFD = @ProductClassCodeOFD,
        AdditionalBarcode = @AdditionalBarcode
    WHERE ProductGuid = @ProductGuid
ELSE
    INSERT INTO [erp].[Product] (ProductGuid, SapCode, Name, ProductBarcode, ProductBaseUnitGuid, ProductFactoryGuid, CountryGuid,
        ProductCategoryGuid, ProductGroupGuid, ProductPharmacologicEffectGuid, ProductInternationalNameGuid, ProductFormGuid,
        ProductUsingTypeGuid, ProductReceiptTypeGuid, ProductSavingTemperatureGuid, ProductBrandGuid, TnvedGuid, ValidDayCount,
        IsVatIncludedOnSales, IsTop50Product, StorageLocation, QuickProduct, ProductClassCodeOFD, AdditionalBarcode, RowVersion)
    VALUES (@ProductGuid, @SapCode, @Name, @ProductBarcode, @ProductBaseUnitGuid, @ProductFactoryGuid, @CountryGuid,
        @ProductCategoryGuid, @ProductGroupGuid, @ProductPharmacologicEffectGuid, @ProductInternationalNameGuid, @ProductFormGuid,
        @ProductUsingTypeGuid, @ProductReceiptTypeGuid, @ProductSavingTemperatureGuid, @ProductBrandGuid, @TnvedGuid, @ValidDayCount,
        @IsVatIncludedOnSales, @IsTop50Product, @StorageLocation, @QuickProduct, @ProductClassCodeOFD, @AdditionalBarcode, 0)
GO
CREATE TABLE [erp].[ProductPriceSales] (
    [DefinitionGuid] uniqueidentifier NULL,
    [ProductGuid] uniqueidentifier NOT NULL,
    [Discount] decimal(18, 2) NULL,
    [EffectiveDate] datetime NULL,
    [IsLastPrice] bit NULL,
    [ProfitMargin] decimal(18, 2) NULL,
    [SaledUnitOfMeasureGuid] uniqueidentifier NULL,
    [SalesPrice] decimal(18, 2) NULL,
    [VatRate] decimal(18, 2) NULL,
    [CampaignGuid] uniqueidentifier NULL,
    [CampaignHeadGuid] uniqueidentifier NULL,
    [PriceGrpGuid] uniqueidentifier NULL,
    [ProductPriceSalesConditionGuid] uniqueidentifier NULL,
    [RowVersion] bigint NULL,
    [CreatedBy] nvarchar(100) NULL,
    [CreatedDate] datetime NULL,
    [DeletedBy] nvarchar(100) NULL,
    [DeletedDate] datetime NULL,
    [RecordStatus] int NULL,
    [UpdatedBy] nvarchar(100) NULL,
    [UpdatedDate] datetime NULL,
    [CashDiscountAmount] decimal(18, 2) NULL,
    [CorporationBounceAmount] decimal(18, 2) NULL,
    [CRMDiscount] decimal(18, 2) NULL,
    [CustomerGroupTargetBounceAmount] decimal(18, 2) NULL,
    [CustomerGroupVolumeTargetBounceAmount] decimal(18, 2) NULL,
    [MaxDiscount] decimal(18, 2) NULL,
    [MaxSaleQuantity] decimal(18, 3) NULL,
    [MinSaleQuantity] decimal(18, 3) NULL,
    [ProductPriceSalesLevelInTime] int NULL,
    [RecordDetailsGuid] uniqueidentifier NULL,
    [SalesProgramBounceAmount] decimal(18, 2) NULL
)
GO
CREATE TABLE [erp].[ProductPriceSalesCondition] (
    [AreaGuid] uniqueidentifier NULL,
    [BranchGuid] uniqueidentifier NULL,
    [CampaignGuid] uniqueidentifier NULL,
    [CorporationGuid] uniqueidentifier NULL,
    [GroupPriceGuid] uniqueidentifier NULL,
    [LevelInTimeGuid] uniqueidentifier NULL,
    [ProductGuid] uniqueidentifier NOT NULL,
    [RecordStatus] int NULL,
    [RoleGuid] uniqueidentifier NULL,
    [CreatedBy] nvarchar(100) NULL,
    [CreatedDate] datetime NULL,
    [DeletedBy] nvarchar(100) NULL,
    [DeletedDate] datetime NULL,
    [UpdatedBy] nvarchar(100) NULL,
    [UpdatedDate] datetime NULL,
    [ProductPriceSalesConditionGuid] uniqueidentifier NULL,
    [RowVersion] bigint NULL
)
GO
CREATE TABLE [dbo].[Products] (
    [Id] int NOT NULL PRIMARY KEY,
    [Number] nvarchar(30) NULL,
    [_Description] nvarchar(255) NULL,
    [ProductLongDescription] nvarchar(500) NULL,
    [ProductTypeId] int NULL,
    [BrandId] int NULL,
    [ShoppingClassId] int NULL,
    [Vat] decimal(18, 2) NULL,
    [SalesUnitId] int NULL,
    [MinamumSaleUnitId] int NULL,
    [PriceUnitId] int NULL,
    [SalesUnitQuantity] decimal(18, 3) NULL,
    [MinamumSaleUnitQuantity] decimal(18, 3) NULL,
    [PriceUnitQuantity] decimal(18, 3) NULL,
    [ProductBarcode] nvarchar(50) NULL,
    [IsSerialNoUsed] bit NULL,
    [IsActive] bit NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE TABLE [dbo].[ProductUnitInfo] (
    [Id] int NOT NULL PRIMARY KEY,
    [UnitId] int NULL,
    [OrderNumber] int NULL,
    [ProductId] int NULL,
    [QuantityPerUnit] decimal(18, 3) NULL,
    [VisibleToRetailer] bit NULL,
    [ParentUnitId] int NULL,
    [CreateDate] datetime NULL,
    [ModifyDate] datetime NULL,
    [CompanyId] int NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
-- The last head office version pulled per table (SyncProductUnitInfoService writes it after each page).
CREATE TABLE [dbo].[ParameterSyncTableVersion] (
    [TableName] nvarchar(128) NOT NULL PRIMARY KEY,
    [RowVersionValue] bigint NOT NULL DEFAULT ((0))
)
GO
INSERT INTO [dbo].[ParameterSyncTableVersion] (TableName, RowVersionValue) VALUES ('ProductUnitInfo', 0)
GO
CREATE PROCEDURE [dbo].[spGetMaxId_ProductUnitInfo]
AS
SELECT RowVersionValue FROM [dbo].[ParameterSyncTableVersion] WHERE TableName = 'ProductUnitInfo'
GO
CREATE TABLE [dbo].[ProductAnalog] (
    [ProductId] int NOT NULL,
    [ProductAnalogId] int NOT NULL,
    [UserId] int NULL,
    [Version] bigint NOT NULL,
    [Comment] nvarchar(500) NULL,
    [StatusId] int NULL,
    [RecordCreateDate] datetime NULL,
    [RecordUpdateDate] datetime NULL,
    [DeleteDate] datetime NULL,
    PRIMARY KEY (ProductId, ProductAnalogId)
)
GO
CREATE PROCEDURE [dbo].[ProductAnalogGetOrInsertMaxRowVersion]
AS
SELECT ISNULL(MAX(Version), 0) FROM [dbo].[ProductAnalog]
GO
CREATE TABLE [dbo].[ProductUnitAdditionalBarcode] (
    [Barcode] nvarchar(50) NOT NULL PRIMARY KEY,
    [ProductId] int NULL,
    [ProductUnitId] int NULL,
    [Version] bigint NOT NULL,
    [StatusId] int NULL,
    [UserId] int NULL,
    [RecordCreateDate] datetime NULL,
    [RecordUpdateDate] datetime NULL,
    [DeleteDate] datetime NULL
)
GO
CREATE PROCEDURE [dbo].[ProductUnitAdditionalBarcodeGetMaxRowVersionOrInsert]
AS
SELECT ISNULL(MAX(Version), 0) FROM [dbo].[ProductUnitAdditionalBarcode]
GO
CREATE TABLE [dbo].[ProductPack] (
    [ProductPackGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductGuid] uniqueidentifier NOT NULL,
    [ProductClassCodeOFD] nvarchar(50) NULL,
    [OFDPackageCode] int NULL,
    [OFDQR] nvarchar(50) NULL,
    [OFDNameUz] nvarchar(200) NULL,
    [OFDPackageType] nvarchar(20) NULL,
    [OFDNameRu] nvarchar(200) NULL,
    [OFDNameLat] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ProductBatch] (
    [ProductBatchGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ProductBatchCode] nvarchar(50) NULL,
    [ProductGuid] uniqueidentifier NOT NULL,
    [PosStoreGuid] uniqueidentifier NULL
)
GO
