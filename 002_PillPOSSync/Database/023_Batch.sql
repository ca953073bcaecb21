-- Batch operations: BatchOperationService (IsSynced = 0 until posted), BatchOperationRestoreService, BatchRestoreManager,
-- and the stock per batch that the MXIK check reads (BatchRestSerivce).
IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = 'Batch') EXEC('CREATE SCHEMA Batch')
GO
CREATE TABLE [Batch].[BatchOperation] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BatchOperationGuid] uniqueidentifier NOT NULL,
    [QuantityIn] decimal(18, 3) NULL,
    [QuantityOut] decimal(18, 3) NULL,
    [ProductBatchGuid] uniqueidentifier NOT NULL,
    [ProductBatchCode] nvarchar(50) NULL,
    [ShopSapCode] nvarchar(30) NULL,
    [AddDateTime] datetime NULL,
    [ActivateDateTime] datetime NULL,
    [DocumentId] uniqueidentifier NULL,
    [DocumentType] int NULL,
    [IsActive] bit NULL,
    [PosStoreGuid] uniqueidentifier NULL,
    [UnitNumerator] decimal(18, 3) NOT NULL DEFAULT ((1)),
    [UnitDenominator] decimal(18, 3) NOT NULL DEFAULT ((1)),
    [ProductUnitInfoGuid] uniqueidentifier NULL,
    [RowVersionValue] bigint NOT NULL DEFAULT ((0)),
    [GCRecord] int NULL,
    [IsSynced] bit NOT NULL DEFAULT ((0))
)
GO
CREATE PROCEDURE [dbo].[SpPOS_GetToBatchOperation]
AS
SELECT * FROM [Batch].[BatchOperation] WHERE IsSynced = 0
GO
