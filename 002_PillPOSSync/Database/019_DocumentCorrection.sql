-- Minimal document tables that DBCorrectionSqlQuery updates, only the columns it reads and writes
-- (names from RestoreDocumentWriteOff and RestoreDocumentShift); 030_Documents.sql adds their other columns.
CREATE TABLE [dbo].[DocumentWriteOff] (
    [DocumentWriteOffGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [ItemsCount] int NOT NULL,
    [IsSuccess] bit NOT NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[DocumentWriteOffLineItem] (
    [DocumentWriteOffLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [DocumentWriteOffGuid] uniqueidentifier NOT NULL
)
GO
CREATE TABLE [dbo].[DocumentShift] (
    [Id] int NULL,
    [DocumentDate] datetime NOT NULL,
    [PaidAmount] money NULL
)
GO
