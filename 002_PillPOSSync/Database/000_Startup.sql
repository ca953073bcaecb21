-- The till database: the tables the program's start reads (credentials, DataBaseUpdates).
-- The tables DataBaseUpdates migrates are in their state before those updates.
CREATE TABLE [dbo].[credentials] (
    [SapCode] nvarchar(30) NOT NULL,
    [Username] nvarchar(30) NULL,
    [Password] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[HardwareDevices] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DeviceType] nvarchar(50) NULL,
    [Password] varchar(200) NULL
)
GO
CREATE TABLE [dbo].[CreditCards] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(100) NULL,
    [Pin] nvarchar(50) NULL,
    [Secret] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[PosUsers] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserName] nvarchar(20) NULL
)
GO
CREATE TABLE [dbo].[ReferentPriceTable] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductSapCode] nvarchar(30) NULL,
    [Price] money NULL
)
GO
CREATE TABLE [dbo].[EposModels] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Code] nvarchar(20) NOT NULL,
    [Name] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[Goods] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL
)
GO
