-- Product references (ReferencesSyncJob).
CREATE TABLE [dbo].[ProductFactory] (
    [ProductFactoryGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[uspSelectProductFactoryMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductFactory]
GO
CREATE PROCEDURE [dbo].[uspInsertOrUpdateProductFactory]
    @ProductFactoryGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [dbo].[ProductFactory] WHERE ProductFactoryGuid = @ProductFactoryGuid)
    UPDATE [dbo].[ProductFactory] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductFactoryGuid = @ProductFactoryGuid
ELSE
    INSERT INTO [dbo].[ProductFactory] (ProductFactoryGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@ProductFactoryGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy,
        @GcRecord)
GO
CREATE TABLE [dbo].[ProductForm] (
    [ProductFormGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[uspSelectProductFormMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductForm]
GO
CREATE PROCEDURE [dbo].[uspInsertOrUpdateProductForm]
    @ProductFormGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [dbo].[ProductForm] WHERE ProductFormGuid = @ProductFormGuid)
    UPDATE [dbo].[ProductForm] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductFormGuid = @ProductFormGuid
ELSE
    INSERT INTO [dbo].[ProductForm] (ProductFormGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@ProductFormGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy,
        @GcRecord)
GO
CREATE TABLE [dbo].[ProductGroup] (
    [ProductGroupGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[uspSelectProductGroupMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductGroup]
GO
CREATE PROCEDURE [dbo].[uspInsertOrUpdateProductGroup]
    @ProductGroupGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [dbo].[ProductGroup] WHERE ProductGroupGuid = @ProductGroupGuid)
    UPDATE [dbo].[ProductGroup] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductGroupGuid = @ProductGroupGuid
ELSE
    INSERT INTO [dbo].[ProductGroup] (ProductGroupGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@ProductGroupGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy,
        @GcRecord)
GO
CREATE TABLE [dbo].[ProductInternationalName] (
    [ProductInternationalNameGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[uspSelectProductInternationalNameMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductInternationalName]
GO
CREATE PROCEDURE [dbo].[uspInsertOrUpdateProductInternationalName]
    @ProductInternationalNameGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [dbo].[ProductInternationalName] WHERE ProductInternationalNameGuid = @ProductInternationalNameGuid)
    UPDATE [dbo].[ProductInternationalName] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductInternationalNameGuid = @ProductInternationalNameGuid
ELSE
    INSERT INTO [dbo].[ProductInternationalName] (ProductInternationalNameGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy,
        GcRecord)
    VALUES (@ProductInternationalNameGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy,
        @ModifiedBy, @GcRecord)
GO
CREATE TABLE [erp].[ProductPharmacologicEffect] (
    [ProductPharmacologicEffectGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ParentPharmacologicEffectGuid] uniqueidentifier NULL,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [erp].[ProductPharmacologicEffectMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [erp].[ProductPharmacologicEffect]
GO
CREATE PROCEDURE [Logic].[UpsertProductPharmacologicEffect]
    @ProductPharmacologicEffectGuid uniqueidentifier, @ParentPharmacologicEffectGuid uniqueidentifier, @SapCode nvarchar(30),
    @Name nvarchar(200), @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [erp].[ProductPharmacologicEffect] WHERE ProductPharmacologicEffectGuid = @ProductPharmacologicEffectGuid)
    UPDATE [erp].[ProductPharmacologicEffect] SET ParentPharmacologicEffectGuid = @ParentPharmacologicEffectGuid, SapCode = @SapCode, Name = @Name, Note = @Note,
        RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy,
        ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductPharmacologicEffectGuid = @ProductPharmacologicEffectGuid
ELSE
    INSERT INTO [erp].[ProductPharmacologicEffect] (ProductPharmacologicEffectGuid, ParentPharmacologicEffectGuid, SapCode, Name, Note, RowVersionValue, CreatedOn,
        ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@ProductPharmacologicEffectGuid, @ParentPharmacologicEffectGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn,
        @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE TABLE [erp].[ProductReceiptType] (
    [ProductReceiptTypeGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [Name] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [erp].[ProductReceiptTypeMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [erp].[ProductReceiptType]
GO
CREATE PROCEDURE [Logic].[UpsertProductReceiptType]
    @ProductReceiptTypeGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [erp].[ProductReceiptType] WHERE ProductReceiptTypeGuid = @ProductReceiptTypeGuid)
    UPDATE [erp].[ProductReceiptType] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE ProductReceiptTypeGuid = @ProductReceiptTypeGuid
ELSE
    INSERT INTO [erp].[ProductReceiptType] (ProductReceiptTypeGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@ProductReceiptTypeGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy,
        @GcRecord)
GO
-- The tables that the upserts written in SyncProductSavingTemperatureService, SyncProductUnitService and
-- SyncProductUsingTypeService name.
CREATE TABLE [dbo].[ProductSavingTemperature] (
    [Id] int NOT NULL PRIMARY KEY,
    [Name_Tr] nvarchar(200) NULL,
    [Name_En] nvarchar(200) NULL,
    [CreateDate] datetime NULL,
    [ModifyDate] datetime NULL,
    [CompanyId] int NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE PROCEDURE [dbo].[spGetMaxId_ProductSavingTemperature]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductSavingTemperature]
GO
CREATE TABLE [dbo].[ProductUnit] (
    [Id] int NOT NULL PRIMARY KEY,
    [Name_Tr] nvarchar(200) NULL,
    [Name_En] nvarchar(200) NULL,
    [ShortName_Tr] nvarchar(50) NULL,
    [ShortName_En] nvarchar(50) NULL,
    [OrderNumber] int NULL,
    [SalesUnit] bit NULL,
    [QuantityPerUnit] decimal(18, 3) NULL,
    [VisibleToRetailer] bit NULL,
    [CreateDate] datetime NULL,
    [ModifyDate] datetime NULL,
    [CompanyId] int NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE PROCEDURE [dbo].[spGetMaxId_ProductUnit]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductUnit]
GO
CREATE TABLE [dbo].[ProductUsingType] (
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
CREATE PROCEDURE [dbo].[spGetMaxId_ProductUsingType]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[ProductUsingType]
GO
