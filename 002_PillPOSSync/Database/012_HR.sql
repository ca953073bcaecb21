-- Till users from head office employees (HRService).
CREATE TABLE [POS].[PS_USER] (
    [PosUserGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [Name] nvarchar(100) NULL,
    [Surname] nvarchar(100) NULL,
    [MiddleName] nvarchar(100) NULL,
    [UserSecret] nvarchar(100) NULL,
    [CanReturnToSupplier] bit NOT NULL,
    [CanReturnFromCustomer] bit NOT NULL,
    [CanStorageMovement] bit NOT NULL,
    [IsActive] bit NOT NULL,
    [ComputerName] nvarchar(100) NULL,
    [RowVersion] bigint NOT NULL,
    [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL,
    [GCRecord] int NULL
)
GO
CREATE PROCEDURE [POS].[Procedure_Integration_SaveEmployee]
    @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @RowVersionValue bigint,
    @PosUserGuid uniqueidentifier, @Name nvarchar(100), @Surname nvarchar(100), @MiddleName nvarchar(100), @UserSecret nvarchar(100),
    @CanReturnToSupplier bit, @CanReturnFromCustomer bit, @CanStorageMovement bit, @IsActive bit, @ComputerName nvarchar(100), @GCRecord int
AS
IF EXISTS (SELECT 1 FROM [POS].[PS_USER] WHERE PosUserGuid = @PosUserGuid)
    UPDATE [POS].[PS_USER] SET Name = @Name, Surname = @Surname, MiddleName = @MiddleName, UserSecret = @UserSecret,
        CanReturnToSupplier = @CanReturnToSupplier, CanReturnFromCustomer = @CanReturnFromCustomer, CanStorageMovement = @CanStorageMovement,
        IsActive = @IsActive, ComputerName = @ComputerName, RowVersion = @RowVersionValue, CreatedOn = @CreatedOn, ModifiedOn = @ModifiedOn,
        CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GCRecord = @GCRecord
    WHERE PosUserGuid = @PosUserGuid
ELSE
    INSERT INTO [POS].[PS_USER] (PosUserGuid, Name, Surname, MiddleName, UserSecret, CanReturnToSupplier, CanReturnFromCustomer, CanStorageMovement,
        IsActive, ComputerName, RowVersion, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GCRecord)
    VALUES (@PosUserGuid, @Name, @Surname, @MiddleName, @UserSecret, @CanReturnToSupplier, @CanReturnFromCustomer, @CanStorageMovement,
        @IsActive, @ComputerName, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GCRecord)
GO
