-- Main sync path: schemas, app requirements, app version history, head office sync actions.
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'Organization') EXEC('CREATE SCHEMA Organization')
GO
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'POS') EXEC('CREATE SCHEMA POS')
GO
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'erp') EXEC('CREATE SCHEMA erp')
GO
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'Logic') EXEC('CREATE SCHEMA Logic')
GO
CREATE TABLE [dbo].[AppMinimumRequirement] (
    [AppMinimumRequirementGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [AppName] nvarchar(20) NULL,
    [AppVersion] nvarchar(20) NULL,
    [ClientVersionValue] bigint NOT NULL,
    [ClientPreBetaVersionValue] bigint NOT NULL,
    [ClientBetaVersionValue] bigint NOT NULL,
    [IsOnUpdateMode] bit NOT NULL,
    [IsOnlyAfterWorkingHours] bit NOT NULL,
    [RowVersionValue] bigint NOT NULL
)
GO
CREATE FUNCTION [dbo].[GetSyncTableMaxVersionValue] (@TableName nvarchar(128))
RETURNS bigint
AS
BEGIN
    IF @TableName = 'AppMinimumRequirement'
        RETURN (SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[AppMinimumRequirement])
    RETURN 0
END
GO
CREATE PROCEDURE [dbo].[UpdateAppMinimumRequirement]
    @ClientVersionValue bigint, @ClientPreBetaVersionValue bigint, @ClientBetaVersionValue bigint, @IsOnUpdateMode bit,
    @IsOnlyAfterWorkingHours bit, @AppMinimumRequirementGuid uniqueidentifier, @RowVersionValue bigint
AS
IF EXISTS (SELECT 1 FROM [dbo].[AppMinimumRequirement] WHERE AppMinimumRequirementGuid = @AppMinimumRequirementGuid)
    UPDATE [dbo].[AppMinimumRequirement] SET ClientVersionValue = @ClientVersionValue, ClientPreBetaVersionValue = @ClientPreBetaVersionValue,
        ClientBetaVersionValue = @ClientBetaVersionValue, IsOnUpdateMode = @IsOnUpdateMode, IsOnlyAfterWorkingHours = @IsOnlyAfterWorkingHours,
        RowVersionValue = @RowVersionValue
    WHERE AppMinimumRequirementGuid = @AppMinimumRequirementGuid
ELSE
    INSERT INTO [dbo].[AppMinimumRequirement] (AppMinimumRequirementGuid, ClientVersionValue, ClientPreBetaVersionValue, ClientBetaVersionValue,
        IsOnUpdateMode, IsOnlyAfterWorkingHours, RowVersionValue)
    VALUES (@AppMinimumRequirementGuid, @ClientVersionValue, @ClientPreBetaVersionValue, @ClientBetaVersionValue,
        @IsOnUpdateMode, @IsOnlyAfterWorkingHours, @RowVersionValue)
GO
CREATE TABLE [dbo].[AppVersionHistory] (
    [AppVersionHistoryGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ShopSapCode] nvarchar(30) NULL,
    [AppName] nvarchar(20) NULL,
    [AppVersion] nvarchar(20) NULL,
    [HostName] nvarchar(50) NULL,
    [CreatedOn] datetime NOT NULL,
    [IsSent] bit NOT NULL DEFAULT ((0))
)
GO
CREATE PROCEDURE [dbo].[ExportAppVersionHistory]
AS
SELECT AppVersionHistoryGuid, ShopSapCode, AppName, AppVersion, HostName, CreatedOn FROM [dbo].[AppVersionHistory] WHERE IsSent = 0
GO
CREATE PROCEDURE [dbo].[UpdateAppVersionHistory] @AppVersionHistoryGuid uniqueidentifier
AS
UPDATE [dbo].[AppVersionHistory] SET IsSent = 1 WHERE AppVersionHistoryGuid = @AppVersionHistoryGuid
GO
CREATE TABLE [dbo].[SyncActions] (
    [SyncActionGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [TypeText] nvarchar(100) NULL,
    [TypeValue] int NOT NULL,
    [Number] int NOT NULL,
    [Name] nvarchar(200) NULL,
    [Data] nvarchar(max) NULL,
    [ActionDate] datetime NULL,
    [ActionType] int NOT NULL,
    [ActionTypeText] nvarchar(100) NULL,
    [ReferenceId] uniqueidentifier NULL,
    [ExecuteDate] datetime NULL,
    [ExecuteEndDate] datetime NULL,
    [ExecuteResult] bit NULL,
    [ResultMessage] nvarchar(max) NULL,
    [OCounter] int NOT NULL,
    [InsertedDate] datetime NULL,
    [RowVersionValue] bigint IDENTITY(1,1) NOT NULL
)
GO
