-- Organization references and organizations (OrganizationReferencesSyncJob, OrganizationSyncJob).
-- Address, BusinessPartnerType and BusinessPartner share one row version cursor: ReplicationMaxRowVersion.
CREATE TABLE [Organization].[Address] (
    [AddressGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [DistrictName] nvarchar(200) NULL,
    [StreetName] nvarchar(200) NULL,
    [House] nvarchar(50) NULL,
    [Landmark] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[spAddressInsertOrUpdate]
    @AddressGuid uniqueidentifier, @DistrictName nvarchar(200), @StreetName nvarchar(200), @House nvarchar(50),
    @Landmark nvarchar(200), @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[Address] WHERE AddressGuid = @AddressGuid)
    UPDATE [Organization].[Address] SET DistrictName = @DistrictName, StreetName = @StreetName, House = @House, Landmark = @Landmark, Note = @Note,
        RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy,
        ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE AddressGuid = @AddressGuid
ELSE
    INSERT INTO [Organization].[Address] (AddressGuid, DistrictName, StreetName, House, Landmark, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy,
        ModifiedBy, GcRecord)
    VALUES (@AddressGuid, @DistrictName, @StreetName, @House, @Landmark, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn,
        @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE TABLE [Organization].[Region] (
    [RegionGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [NameUz] nvarchar(200) NULL,
    [NameRu] nvarchar(200) NULL,
    [NameEn] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[GetRegionMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [Organization].[Region]
GO
CREATE PROCEDURE [dbo].[Region_InsertOrUpdate]
    @RegionGuid uniqueidentifier, @SapCode nvarchar(30), @NameUz nvarchar(200), @NameRu nvarchar(200), @NameEn nvarchar(200),
    @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100),
    @ModifiedBy nvarchar(100), @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[Region] WHERE RegionGuid = @RegionGuid)
    UPDATE [Organization].[Region] SET SapCode = @SapCode, NameUz = @NameUz, NameRu = @NameRu, NameEn = @NameEn, Note = @Note,
        RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy,
        ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE RegionGuid = @RegionGuid
ELSE
    INSERT INTO [Organization].[Region] (RegionGuid, SapCode, NameUz, NameRu, NameEn, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy,
        GcRecord)
    VALUES (@RegionGuid, @SapCode, @NameUz, @NameRu, @NameEn, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy,
        @ModifiedBy, @GcRecord)
GO
CREATE TABLE [Organization].[WorkingTime] (
    [WorkingTimeGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [SapCode] nvarchar(30) NULL,
    [NameUz] nvarchar(200) NULL,
    [NameRu] nvarchar(200) NULL,
    [NameEn] nvarchar(200) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[GetWorkingTimeMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [Organization].[WorkingTime]
GO
CREATE PROCEDURE [dbo].[WorkingTime_InsertOrUpdate]
    @WorkingTimeGuid uniqueidentifier, @SapCode nvarchar(30), @NameUz nvarchar(200), @NameRu nvarchar(200),
    @NameEn nvarchar(200), @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[WorkingTime] WHERE WorkingTimeGuid = @WorkingTimeGuid)
    UPDATE [Organization].[WorkingTime] SET SapCode = @SapCode, NameUz = @NameUz, NameRu = @NameRu, NameEn = @NameEn, Note = @Note,
        RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy,
        ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE WorkingTimeGuid = @WorkingTimeGuid
ELSE
    INSERT INTO [Organization].[WorkingTime] (WorkingTimeGuid, SapCode, NameUz, NameRu, NameEn, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy,
        GcRecord)
    VALUES (@WorkingTimeGuid, @SapCode, @NameUz, @NameRu, @NameEn, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy,
        @ModifiedBy, @GcRecord)
GO
CREATE TABLE [Organization].[OfficialDetail] (
    [OfficialDetailGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [Account] nvarchar(50) NULL,
    [MFO] nvarchar(20) NULL,
    [OKONX] nvarchar(20) NULL,
    [TaxNumberINN] nvarchar(20) NULL,
    [TaxIdentificationNumber] nvarchar(20) NULL,
    [Phone] nvarchar(50) NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[GetOfficialDetailMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM [Organization].[OfficialDetail]
GO
CREATE PROCEDURE [dbo].[OfficialDetail_InsertOrUpdate]
    @OfficialDetailGuid uniqueidentifier, @Account nvarchar(50), @MFO nvarchar(20), @OKONX nvarchar(20),
    @TaxNumberINN nvarchar(20), @TaxIdentificationNumber nvarchar(20), @Phone nvarchar(50), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[OfficialDetail] WHERE OfficialDetailGuid = @OfficialDetailGuid)
    UPDATE [Organization].[OfficialDetail] SET Account = @Account, MFO = @MFO, OKONX = @OKONX, TaxNumberINN = @TaxNumberINN,
        TaxIdentificationNumber = @TaxIdentificationNumber, Phone = @Phone, Note = @Note, RowVersionValue = @RowVersionValue,
        CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy,
        GcRecord = @GcRecord
    WHERE OfficialDetailGuid = @OfficialDetailGuid
ELSE
    INSERT INTO [Organization].[OfficialDetail] (OfficialDetailGuid, Account, MFO, OKONX, TaxNumberINN, TaxIdentificationNumber, Phone, Note, RowVersionValue,
        CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@OfficialDetailGuid, @Account, @MFO, @OKONX, @TaxNumberINN, @TaxIdentificationNumber, @Phone, @Note, @RowVersionValue,
        @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE TABLE [Organization].[BusinessPartnerType] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BusinessPartnerId] int NULL,
    [BusinessPartnerTypeGuid] uniqueidentifier NOT NULL,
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
CREATE PROCEDURE [dbo].[spBusinessPartnerTypeInsertOrUpdate]
    @BusinessPartnerTypeGuid uniqueidentifier, @SapCode nvarchar(30), @Name nvarchar(200), @Note nvarchar(1020),
    @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100),
    @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[BusinessPartnerType] WHERE BusinessPartnerTypeGuid = @BusinessPartnerTypeGuid)
    UPDATE [Organization].[BusinessPartnerType] SET SapCode = @SapCode, Name = @Name, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord
    WHERE BusinessPartnerTypeGuid = @BusinessPartnerTypeGuid
ELSE
    INSERT INTO [Organization].[BusinessPartnerType] (BusinessPartnerTypeGuid, SapCode, Name, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@BusinessPartnerTypeGuid, @SapCode, @Name, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy,
        @GcRecord)
GO
CREATE TABLE [Organization].[BusinessPartner] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BusinessPartnerCode] nvarchar(30) NULL,
    [BusinessPartnerGuid] uniqueidentifier NOT NULL,
    [IsCurrent] bit NULL,
    [SapCode] nvarchar(30) NULL,
    [BusinessPartnerTypeGuid] uniqueidentifier NULL,
    [RegionGuid] uniqueidentifier NULL,
    [DefaultCharge] decimal(18, 2) NULL,
    [Name] nvarchar(200) NULL,
    [Longitude] nvarchar(30) NULL,
    [Latitude] nvarchar(30) NULL,
    [WorkingTimeGuid] uniqueidentifier NULL,
    [CanChangeSalesPrice] bit NULL,
    [IsClosed] bit NULL,
    [AddressRuGuid] uniqueidentifier NULL,
    [AddressUzGuid] uniqueidentifier NULL,
    [AddressEnGuid] uniqueidentifier NULL,
    [OfficialDetailGuid] uniqueidentifier NULL,
    [CanReturnFromCustomer] bit NULL,
    [CanReturnToSupplier] bit NULL,
    [CanStorageMovement] bit NULL,
    [CanSaleExpiredProduct] bit NULL,
    [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[spBusinessPartnerInsertOrUpdate]
    @BusinessPartnerGuid uniqueidentifier, @IsCurrent bit, @SapCode nvarchar(30), @BusinessPartnerTypeGuid uniqueidentifier,
    @RegionGuid uniqueidentifier, @DefaultCharge decimal(18, 2), @Name nvarchar(200), @Longitude nvarchar(30),
    @Latitude nvarchar(30), @WorkingTimeGuid uniqueidentifier, @CanChangeSalesPrice bit, @IsClosed bit,
    @AddressRuGuid uniqueidentifier, @AddressUzGuid uniqueidentifier, @AddressEnGuid uniqueidentifier,
    @OfficialDetailGuid uniqueidentifier, @CanReturnFromCustomer bit, @CanReturnToSupplier bit, @CanStorageMovement bit,
    @CanSaleExpiredProduct bit, @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int, @DocumentClassType int, @Deleted bit
AS
IF EXISTS (SELECT 1 FROM [Organization].[BusinessPartner] WHERE BusinessPartnerGuid = @BusinessPartnerGuid)
    UPDATE [Organization].[BusinessPartner] SET IsCurrent = @IsCurrent, SapCode = @SapCode, BusinessPartnerTypeGuid = @BusinessPartnerTypeGuid,
        RegionGuid = @RegionGuid, DefaultCharge = @DefaultCharge, Name = @Name, Longitude = @Longitude, Latitude = @Latitude,
        WorkingTimeGuid = @WorkingTimeGuid, CanChangeSalesPrice = @CanChangeSalesPrice, IsClosed = @IsClosed,
        AddressRuGuid = @AddressRuGuid, AddressUzGuid = @AddressUzGuid, AddressEnGuid = @AddressEnGuid,
        OfficialDetailGuid = @OfficialDetailGuid, CanReturnFromCustomer = @CanReturnFromCustomer,
        CanReturnToSupplier = @CanReturnToSupplier, CanStorageMovement = @CanStorageMovement,
        CanSaleExpiredProduct = @CanSaleExpiredProduct, Note = @Note, RowVersionValue = @RowVersionValue,
        CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy,
        GcRecord = @GcRecord
    WHERE BusinessPartnerGuid = @BusinessPartnerGuid
ELSE
    INSERT INTO [Organization].[BusinessPartner] (BusinessPartnerGuid, IsCurrent, SapCode, BusinessPartnerTypeGuid, RegionGuid, DefaultCharge, Name, Longitude,
        Latitude, WorkingTimeGuid, CanChangeSalesPrice, IsClosed, AddressRuGuid, AddressUzGuid, AddressEnGuid,
        OfficialDetailGuid, CanReturnFromCustomer, CanReturnToSupplier, CanStorageMovement, CanSaleExpiredProduct, Note,
        RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@BusinessPartnerGuid, @IsCurrent, @SapCode, @BusinessPartnerTypeGuid, @RegionGuid, @DefaultCharge, @Name, @Longitude,
        @Latitude, @WorkingTimeGuid, @CanChangeSalesPrice, @IsClosed, @AddressRuGuid, @AddressUzGuid, @AddressEnGuid,
        @OfficialDetailGuid, @CanReturnFromCustomer, @CanReturnToSupplier, @CanStorageMovement, @CanSaleExpiredProduct, @Note,
        @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE TABLE [Organization].[BusinessPartnerTypeReference] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TypeId] int NOT NULL,
    [TypeReferenceId] int NOT NULL
)
GO
CREATE PROCEDURE [dbo].[ReplicationMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM (
    SELECT RowVersionValue FROM [Organization].[Address]
    UNION ALL SELECT RowVersionValue FROM [Organization].[BusinessPartnerType]
    UNION ALL SELECT RowVersionValue FROM [Organization].[BusinessPartner]) AS v
GO
