-- Money operations: MoneyOperationService (IsSync = 0 until posted) and MoneyOperationRestoreService.
CREATE TABLE [dbo].[MoneyOperation] (
    [MoneyOperationGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ParentOperationGuid] uniqueidentifier NULL,
    [ShopSapCode] nvarchar(30) NULL,
    [SignedDate] datetime NULL,
    [CashNumber] smallint NOT NULL,
    [ShiftNumber] int NOT NULL,
    [DocumentShiftGuid] uniqueidentifier NOT NULL,
    [OperationNumber] bigint NOT NULL,
    [BeginTime] datetime NOT NULL,
    [EndTime] datetime NOT NULL,
    [CashierName] nvarchar(30) NULL,
    [OperationType] int NOT NULL,
    [Amount] decimal(18, 2) NOT NULL,
    [RowVersionValue] bigint NOT NULL DEFAULT ((0)),
    [IsSync] bit NOT NULL DEFAULT ((0))
)
GO
CREATE PROCEDURE [dbo].[GetWaitingMoneyOperation]
AS
SELECT * FROM [dbo].[MoneyOperation] WHERE IsSync = 0
GO
CREATE PROCEDURE [dbo].[MoneyOperation_IsSyncUpdate]
    @MoneyOperationGuid uniqueidentifier, @ParentOperationGuid uniqueidentifier, @ShopSapCode nvarchar(30), @SignedDate datetime,
    @CashNumber smallint, @ShiftNumber int, @DocumentShiftGuid uniqueidentifier, @OperationNumber bigint, @BeginTime datetime,
    @EndTime datetime, @CashierName nvarchar(30), @OperationType int, @Amount decimal(18, 2), @Note nvarchar(1020),
    @RowVersionValue bigint, @DocumentClassType int, @Deleted bit, @CreatedOn datetime, @ModifiedOn datetime,
    @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int
AS
UPDATE [dbo].[MoneyOperation] SET IsSync = 1 WHERE MoneyOperationGuid = @MoneyOperationGuid
GO
