-- Inbound deliveries and their orders (DocumentInboundDelivery*, DatabaseProcedures of DocumentInboundDeliveryOrderService,
-- the PDT_ procedures of RestoreDocumentInboundDelivery) and the product labels of delivery line items.
-- SyncSuccess: the header, lines and totals of a downloaded document were saved. IsSigned: signed (at the till or the
-- head office). DocumentPosted / IsPosted: a signed document was posted back to the head office.
CREATE TABLE [dbo].[DocumentInboundDelivery] (
    [DocumentInboundDeliveryGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentInnerNumber] int NULL, [DocumentNumber] nvarchar(30) NULL,
    [DocumentInboundDeliveryOrderNumber] nvarchar(30) NULL, [DocumentDate] datetime NULL, [ConsignorSapCode] nvarchar(30) NULL,
    [ConsigneeSapCode] nvarchar(30) NULL, [PosStoreGuid] uniqueidentifier NULL, [ReceiptType] nvarchar(30) NULL, [ContractNumber] nvarchar(50) NULL,
    [ContractDate] datetime NULL, [SignedDate] datetime NULL, [IsSigned] bit NULL, [ItemsCount] int NULL, [TotalSales] decimal(18,2) NULL,
    [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NOT NULL DEFAULT 0, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [SyncSuccess] bit NOT NULL DEFAULT 0, [DocumentPosted] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[DocumentInboundDeliveryLineItem] (
    [DocumentInboundDeliveryLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentInboundDeliveryGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductBatchSapCode] nvarchar(30) NULL, [ProductBatchCode] nvarchar(30) NULL, [ProductGuid] uniqueidentifier NULL,
    [SupplierSapCode] nvarchar(30) NULL, [SupplierName] nvarchar(200) NULL, [Series] nvarchar(30) NULL, [ProductionDate] datetime NULL,
    [ExpirationDate] datetime NULL, [BarcodeEan] nvarchar(50) NULL, [ProductUnitSapCode] nvarchar(30) NULL, [ProductUnitGuid] uniqueidentifier NULL,
    [Quantity] decimal(18,4) NULL, [QuantityActual] decimal(18,4) NULL, [QuantityDefective] decimal(18,4) NULL,
    [QuantityShortage] decimal(18,4) NULL, [PriceBase] decimal(18,2) NULL, [PriceSales] decimal(18,2) NULL, [PriceSalesRetail] decimal(18,2) NULL,
    [UnitNumerator] decimal(18,4) NULL, [UnitDenominator] decimal(18,4) NULL, [ProductUnitInfoGuid] uniqueidentifier NULL,
    [BatchOperationDefectiveGuid] uniqueidentifier NULL, [BatchOperationShortageGuid] uniqueidentifier NULL, [ShouldScanProductLabel] bit NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE PROCEDURE [dbo].[spDocumentInboundDeliveryMaxRowVersion]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM DocumentInboundDelivery
GO
CREATE PROCEDURE [dbo].[PDT_InboundDeliveryStatusById_SP]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM DocumentInboundDelivery
GO
CREATE PROCEDURE [dbo].[PDT_InboundDeliveryInsert_SP]
    @DocumentInboundDeliveryGuid uniqueidentifier, @DocumentInnerNumber int, @DocumentNumber nvarchar(30),
    @DocumentInboundDeliveryOrderNumber nvarchar(30), @DocumentDate datetime, @ConsignorSapCode nvarchar(30), @ConsigneeSapCode nvarchar(30),
    @PosStoreGuid uniqueidentifier, @ReceiptType nvarchar(30), @ContractNumber nvarchar(50), @ContractDate datetime, @SignedDate datetime,
    @IsSigned bit, @ItemsCount int, @TotalSales decimal(18,2), @DocumentInboundDeliveryLineItemList nvarchar(max) = NULL, @Note nvarchar(1020),
    @RowVersionValue bigint, @DocumentClassType int, @Deleted bit, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100),
    @ModifiedBy nvarchar(100), @GcRecord int
AS
DELETE FROM DocumentInboundDelivery WHERE DocumentInboundDeliveryGuid = @DocumentInboundDeliveryGuid
INSERT INTO DocumentInboundDelivery (DocumentInboundDeliveryGuid, DocumentInnerNumber, DocumentNumber, DocumentInboundDeliveryOrderNumber,
    DocumentDate, ConsignorSapCode, ConsigneeSapCode, PosStoreGuid, ReceiptType, ContractNumber, ContractDate, SignedDate, IsSigned, ItemsCount,
    TotalSales, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
VALUES (@DocumentInboundDeliveryGuid, @DocumentInnerNumber, @DocumentNumber, @DocumentInboundDeliveryOrderNumber,
    @DocumentDate, @ConsignorSapCode, @ConsigneeSapCode, @PosStoreGuid, @ReceiptType, @ContractNumber, @ContractDate, @SignedDate, @IsSigned,
    @ItemsCount, @TotalSales, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE PROCEDURE [dbo].[PDT_InboundDeliveryLineItem_SP]
    @DocumentInboundDeliveryLineItemGuid uniqueidentifier, @DocumentInboundDeliveryGuid uniqueidentifier, @OrderNumber int,
    @ProductBatchSapCode nvarchar(30), @ProductBatchCode nvarchar(30), @ProductGuid uniqueidentifier, @SupplierSapCode nvarchar(30),
    @SupplierName nvarchar(200), @Series nvarchar(30), @ProductionDate datetime, @ExpirationDate datetime, @BarcodeEan nvarchar(50),
    @ProductUnitSapCode nvarchar(30), @ProductUnitGuid uniqueidentifier, @Quantity decimal(18,4), @QuantityActual decimal(18,4),
    @QuantityDefective decimal(18,4), @QuantityShortage decimal(18,4), @PriceBase decimal(18,2), @PriceSales decimal(18,2),
    @PriceSalesRetail decimal(18,2), @UnitNumerator decimal(18,4), @UnitDenominator decimal(18,4), @ProductUnitInfoGuid uniqueidentifier,
    @BatchOperationDefectiveGuid uniqueidentifier, @BatchOperationShortageGuid uniqueidentifier, @ShouldScanProductLabel bit,
    @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int
AS
DELETE FROM DocumentInboundDeliveryLineItem WHERE DocumentInboundDeliveryLineItemGuid = @DocumentInboundDeliveryLineItemGuid
INSERT INTO DocumentInboundDeliveryLineItem (DocumentInboundDeliveryLineItemGuid, DocumentInboundDeliveryGuid, OrderNumber, ProductBatchSapCode,
    ProductBatchCode, ProductGuid, SupplierSapCode, SupplierName, Series, ProductionDate, ExpirationDate, BarcodeEan, ProductUnitSapCode,
    ProductUnitGuid, Quantity, QuantityActual, QuantityDefective, QuantityShortage, PriceBase, PriceSales, PriceSalesRetail, UnitNumerator,
    UnitDenominator, ProductUnitInfoGuid, BatchOperationDefectiveGuid, BatchOperationShortageGuid, ShouldScanProductLabel, CreatedOn,
    ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
VALUES (@DocumentInboundDeliveryLineItemGuid, @DocumentInboundDeliveryGuid, @OrderNumber, @ProductBatchSapCode,
    @ProductBatchCode, @ProductGuid, @SupplierSapCode, @SupplierName, @Series, @ProductionDate, @ExpirationDate, @BarcodeEan, @ProductUnitSapCode,
    @ProductUnitGuid, @Quantity, @QuantityActual, @QuantityDefective, @QuantityShortage, @PriceBase, @PriceSales, @PriceSalesRetail, @UnitNumerator,
    @UnitDenominator, @ProductUnitInfoGuid, @BatchOperationDefectiveGuid, @BatchOperationShortageGuid, @ShouldScanProductLabel, @CreatedOn,
    @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE PROCEDURE [dbo].[PDT_InboundDeliveryStatusUpdate_SP]
    @DocumentInboundDeliveryGuid uniqueidentifier, @DocumentInnerNumber int, @DocumentNumber nvarchar(30),
    @DocumentInboundDeliveryOrderNumber nvarchar(30), @DocumentDate datetime, @ConsignorSapCode nvarchar(30), @ConsigneeSapCode nvarchar(30),
    @PosStoreGuid uniqueidentifier, @ReceiptType nvarchar(30), @ContractNumber nvarchar(50), @ContractDate datetime, @SignedDate datetime,
    @IsSigned bit, @ItemsCount int, @TotalSales decimal(18,2), @DocumentInboundDeliveryLineItemList nvarchar(max) = NULL, @Note nvarchar(1020),
    @RowVersionValue bigint, @DocumentClassType int, @Deleted bit, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100),
    @ModifiedBy nvarchar(100), @GcRecord int
AS
UPDATE DocumentInboundDelivery SET SyncSuccess = 1 WHERE DocumentInboundDeliveryGuid = @DocumentInboundDeliveryGuid
GO
CREATE TABLE [dbo].[ManagementBranches] (
    [Guid] uniqueidentifier NOT NULL PRIMARY KEY, [ChargePercent] decimal(18,2) NULL
)
GO
ALTER TABLE [dbo].[Products] ADD [ProductGuid] uniqueidentifier NULL, [IsVatIncluded] bit NULL
GO
CREATE TABLE [dbo].[DocumentInboundDeliveryOrder] (
    [DocumentInboundDeliveryOrderGuid] uniqueidentifier NULL, [DocumentNumber] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [ConsignorSapCode] nvarchar(30) NULL, [ConsigneeSapCode] nvarchar(30) NULL, [PosStoreGuid] uniqueidentifier NULL,
    [ContractNumber] nvarchar(50) NULL, [ContractDate] datetime NULL, [DeliveryType] nvarchar(30) NULL, [ExtOrderNum] nvarchar(50) NULL,
    [SignedDate] datetime NULL, [IsSigned] bit NULL, [ItemsCount] int NULL, [TotalSales] decimal(18,2) NULL, [IsForReturn] bit NULL,
    [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NOT NULL DEFAULT 0, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [SyncSuccess] bit NOT NULL DEFAULT 0, [IsPosted] bit NOT NULL DEFAULT 0, [ApprovalState] nvarchar(20) NULL, [PartnerSyncCode] nvarchar(50) NULL,
    [Id] int NULL, [StoreId] int NULL, [RevisionNumber] int NULL, [ErpInvoiceNumber] nvarchar(50) NULL, [FiscalSymbol] nvarchar(50) NULL,
    [FiscalNumber] nvarchar(50) NULL, [CreatedByUserId] int NULL, [ModifiedByUserId] int NULL, [CreatedCompanyId] int NULL,
    [ModifiedCompanyId] int NULL, [StateCodeId] int NULL, [StatusCodeId] int NULL, [SellerCompanyId] int NULL, [BuyerCompanyId] int NULL,
    [ErpNumber] nvarchar(50) NULL, [PriceListCode] nvarchar(50) NULL, [StoreCreatedOn] datetime NULL, [IsDirty] bit NULL,
    [ErpMasterDocumentNumber] nvarchar(50) NULL, [WaybillNumber] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[DocumentInboundDeliveryOrderLineItem] (
    [DocumentInboundDeliveryOrderLineItemGuid] uniqueidentifier NULL, [DocumentInboundDeliveryOrderGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductBatchSapCode] nvarchar(30) NULL, [ProductGuid] uniqueidentifier NULL, [SupplierSapCode] nvarchar(30) NULL,
    [SupplierName] nvarchar(200) NULL, [Series] nvarchar(30) NULL, [ProductionDate] datetime NULL, [ExpirationDate] datetime NULL,
    [BarcodeEan] nvarchar(50) NULL, [ProductUnitGuid] uniqueidentifier NULL, [Quantity] decimal(18,4) NULL, [PriceBase] decimal(18,2) NULL,
    [PriceSales] decimal(18,2) NULL, [ConfirmQuantity] decimal(18,4) NULL, [ConfirmNote] nvarchar(500) NULL, [LineItemReturnType] nvarchar(30) NULL,
    [DocumentInboundDeliveryNumberForReturn] nvarchar(30) NULL, [DocumentInboundDeliveryLineItemOrderNumberForReturn] nvarchar(30) NULL,
    [DocumentReturnToSupplierOrderNumberForReturn] nvarchar(30) NULL, [DocumentReturnToSupplierOrderLineItemOrderNumberForReturn] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [Id] int NULL, [DocumentNumber] nvarchar(30) NULL, [DocumentId] int NULL, [DocumentProductId] int NULL, [PriceListCode] nvarchar(50) NULL,
    [InvoicedQuantity] decimal(18,4) NULL, [UnitCode] nvarchar(30) NULL, [PriceSalesTax] decimal(18,2) NULL, [Tax] decimal(18,2) NULL,
    [StateCodeId] int NULL, [StatusCodeId] int NULL, [LineNumber] int NULL, [WarehouseCode] nvarchar(30) NULL, [LineDescription] nvarchar(500) NULL,
    [SalesValueAmount] decimal(18,2) NULL, [PriceCost] decimal(18,2) NULL, [InventoryAreaId] int NULL, [CreatedByUserId] int NULL,
    [CreatedCompanyId] int NULL, [ModifiedByUserId] int NULL, [ModifiedCompanyId] int NULL, [PriceSalesIncludeVAT] decimal(18,2) NULL
)
GO
CREATE PROCEDURE [dbo].[GetMaxValueInboundDeliveryOrder]
AS
SELECT ISNULL(MAX(Id), 0) FROM DocumentInboundDeliveryOrder
GO
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER_GET]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM DocumentInboundDeliveryOrder
GO
CREATE PROCEDURE [dbo].[SP_CONTROL_SOURCETAXPAYER_SYNCCODE]
AS
SELECT TOP 1 * FROM [Organization].[BusinessPartner] WHERE IsCurrent = 1
GO
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER]
    @DocumentInboundDeliveryOrderGuid uniqueidentifier, @DocumentNumber nvarchar(30), @DocumentDate datetime, @ConsignorSapCode nvarchar(30),
    @ConsigneeSapCode nvarchar(30), @PosStoreGuid uniqueidentifier, @ContractNumber nvarchar(50), @ContractDate datetime,
    @DeliveryType nvarchar(30), @ExtOrderNum nvarchar(50), @SignedDate datetime, @IsSigned bit, @ItemsCount int, @TotalSales decimal(18,2),
    @IsForReturn bit, @Note nvarchar(1020), @RowVersionValue bigint, @CreatedOn datetime, @ModifiedOn datetime, @CreatedBy nvarchar(100),
    @ModifiedBy nvarchar(100), @GcRecord int
AS
IF EXISTS (SELECT 1 FROM DocumentInboundDeliveryOrder WHERE DocumentInboundDeliveryOrderGuid = @DocumentInboundDeliveryOrderGuid)
    UPDATE DocumentInboundDeliveryOrder SET DocumentNumber = @DocumentNumber, DocumentDate = @DocumentDate, ConsignorSapCode = @ConsignorSapCode,
        ConsigneeSapCode = @ConsigneeSapCode, PosStoreGuid = @PosStoreGuid, ContractNumber = @ContractNumber, ContractDate = @ContractDate,
        DeliveryType = @DeliveryType, ExtOrderNum = @ExtOrderNum, SignedDate = @SignedDate, IsSigned = @IsSigned, ItemsCount = @ItemsCount,
        TotalSales = @TotalSales, IsForReturn = @IsForReturn, Note = @Note, RowVersionValue = @RowVersionValue, CreatedOn = @CreatedOn,
        ModifiedOn = @ModifiedOn, CreatedBy = @CreatedBy, ModifiedBy = @ModifiedBy, GcRecord = @GcRecord, SyncSuccess = 0
    WHERE DocumentInboundDeliveryOrderGuid = @DocumentInboundDeliveryOrderGuid
ELSE
    INSERT INTO DocumentInboundDeliveryOrder (DocumentInboundDeliveryOrderGuid, DocumentNumber, DocumentDate, ConsignorSapCode, ConsigneeSapCode,
        PosStoreGuid, ContractNumber, ContractDate, DeliveryType, ExtOrderNum, SignedDate, IsSigned, ItemsCount, TotalSales, IsForReturn, Note,
        RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
    VALUES (@DocumentInboundDeliveryOrderGuid, @DocumentNumber, @DocumentDate, @ConsignorSapCode, @ConsigneeSapCode,
        @PosStoreGuid, @ContractNumber, @ContractDate, @DeliveryType, @ExtOrderNum, @SignedDate, @IsSigned, @ItemsCount, @TotalSales, @IsForReturn, @Note,
        @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM]
    @DocumentInboundDeliveryOrderLineItemGuid uniqueidentifier, @DocumentInboundDeliveryOrderGuid uniqueidentifier, @OrderNumber int,
    @ProductBatchSapCode nvarchar(30), @ProductGuid uniqueidentifier, @SupplierSapCode nvarchar(30), @SupplierName nvarchar(200),
    @Series nvarchar(30), @ProductionDate datetime, @ExpirationDate datetime, @BarcodeEan nvarchar(50), @ProductUnitGuid uniqueidentifier,
    @Quantity decimal(18,4), @PriceBase decimal(18,2), @PriceSales decimal(18,2), @ConfirmQuantity decimal(18,4), @ConfirmNote nvarchar(500),
    @LineItemReturnType nvarchar(30), @DocumentInboundDeliveryNumberForReturn nvarchar(30),
    @DocumentInboundDeliveryLineItemOrderNumberForReturn nvarchar(30), @DocumentReturnToSupplierOrderNumberForReturn nvarchar(30),
    @DocumentReturnToSupplierOrderLineItemOrderNumberForReturn nvarchar(30), @ProductBatchGuid uniqueidentifier, @CreatedOn datetime,
    @ModifiedOn datetime, @CreatedBy nvarchar(100), @ModifiedBy nvarchar(100), @GcRecord int
AS
DELETE FROM DocumentInboundDeliveryOrderLineItem WHERE DocumentInboundDeliveryOrderLineItemGuid = @DocumentInboundDeliveryOrderLineItemGuid
INSERT INTO DocumentInboundDeliveryOrderLineItem (DocumentInboundDeliveryOrderLineItemGuid, DocumentInboundDeliveryOrderGuid, OrderNumber,
    ProductBatchSapCode, ProductGuid, SupplierSapCode, SupplierName, Series, ProductionDate, ExpirationDate, BarcodeEan, ProductUnitGuid, Quantity,
    PriceBase, PriceSales, ConfirmQuantity, ConfirmNote, LineItemReturnType, DocumentInboundDeliveryNumberForReturn,
    DocumentInboundDeliveryLineItemOrderNumberForReturn, DocumentReturnToSupplierOrderNumberForReturn,
    DocumentReturnToSupplierOrderLineItemOrderNumberForReturn, ProductBatchGuid, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord)
VALUES (@DocumentInboundDeliveryOrderLineItemGuid, @DocumentInboundDeliveryOrderGuid, @OrderNumber,
    @ProductBatchSapCode, @ProductGuid, @SupplierSapCode, @SupplierName, @Series, @ProductionDate, @ExpirationDate, @BarcodeEan, @ProductUnitGuid, @Quantity,
    @PriceBase, @PriceSales, @ConfirmQuantity, @ConfirmNote, @LineItemReturnType, @DocumentInboundDeliveryNumberForReturn,
    @DocumentInboundDeliveryLineItemOrderNumberForReturn, @DocumentReturnToSupplierOrderNumberForReturn,
    @DocumentReturnToSupplierOrderLineItemOrderNumberForReturn, @ProductBatchGuid, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)
GO
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER_UPDATE] @DocumentInboundDeliveryOrderGuid uniqueidentifier, @ItemsCount int
AS
UPDATE DocumentInboundDeliveryOrder SET ItemsCount = @ItemsCount, SyncSuccess = 1 WHERE DocumentInboundDeliveryOrderGuid = @DocumentInboundDeliveryOrderGuid
GO
-- Return and loan deliveries wait for the tax office's approval; DONE records the partner that synced the approval.
CREATE PROCEDURE [dbo].[SP_CONTROL_GIBORTAONAY_PENDING]
AS
UPDATE DocumentInboundDeliveryOrder SET ApprovalState = 'Pending'
WHERE DeliveryType IN ('Iade', 'Iade_Maliyetine', 'Odunc') AND SyncSuccess = 1 AND ApprovalState IS NULL
GO
CREATE PROCEDURE [dbo].[SP_CONTROL_GIBORTAONAY_DONE] @SyncGuid uniqueidentifier, @PartnerSyncCode nvarchar(50)
AS
UPDATE DocumentInboundDeliveryOrder SET ApprovalState = 'Done', PartnerSyncCode = @PartnerSyncCode
WHERE DocumentInboundDeliveryOrderGuid = @SyncGuid AND ApprovalState = 'Pending'
GO
CREATE PROCEDURE [dbo].[SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER]
AS
SELECT * FROM DocumentInboundDeliveryOrder WHERE IsSigned = 1 AND IsPosted = 0 ORDER BY RowVersionValue
GO
CREATE PROCEDURE [dbo].[SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM] @SyncGuid uniqueidentifier
AS
SELECT * FROM DocumentInboundDeliveryOrderLineItem WHERE DocumentInboundDeliveryOrderGuid = @SyncGuid ORDER BY OrderNumber
GO
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_DONE] @DocumentInboundDeliveryOrderGuid uniqueidentifier
AS
UPDATE DocumentInboundDeliveryOrder SET IsPosted = 1 WHERE DocumentInboundDeliveryOrderGuid = @DocumentInboundDeliveryOrderGuid
GO
-- The head office answered that it holds the same document signed: nothing is left to post.
CREATE PROCEDURE [dbo].[SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_NOT_COMPLETED_UPDATE] @DocumentInboundDeliveryOrderGuid uniqueidentifier
AS
UPDATE DocumentInboundDeliveryOrder SET IsPosted = 1 WHERE DocumentInboundDeliveryOrderGuid = @DocumentInboundDeliveryOrderGuid
GO
CREATE TABLE [dbo].[DocumentInboundDeliveryLineItemProductLabel] (
    [DocumentInboundDeliveryLineItemProductLabelGuid] uniqueidentifier NOT NULL PRIMARY KEY,
    [DocumentInboundDeliveryLineItemGuid] uniqueidentifier NULL, [SerialNumber] nvarchar(200) NULL, [ActCheckedState] int NULL,
    [ProductCode] nvarchar(50) NULL, [SyncTick] bigint IDENTITY(1,1) NOT NULL
)
GO
