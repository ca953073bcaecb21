-- Document tables the till writes and the sync posts (DocumentShift .. DocumentWriteOff services),
-- with the columns their restore services insert. DocumentShift, DocumentWriteOff and DocumentWriteOffLineItem
-- are created in 019_DocumentCorrection.sql; the rest of their columns are added here.
ALTER TABLE [dbo].[DocumentShift] ADD
    [DocumentShiftGuid] uniqueidentifier NULL, [ShopSapCode] nvarchar(30) NULL, [BusinessPartnerGuid] uniqueidentifier NULL,
    [SignedDate] datetime NULL, [CashNumber] smallint NULL, [DocumentNumber] int NULL, [BeginTime] datetime NULL, [EndTime] datetime NULL,
    [CashierName] nvarchar(30) NULL, [BeginAmountInCash] decimal(18,2) NULL, [EndAmountInCash] decimal(18,2) NULL,
    [IsSendedToServer] bit NOT NULL DEFAULT 0, [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [StoreId] int NULL, [RevisionNumber] int NULL, [ErpInvoiceNumber] nvarchar(50) NULL, [FiscalSymbol] nvarchar(50) NULL,
    [FiscalNumber] nvarchar(50) NULL, [CreatedByUserId] int NULL, [ModifiedByUserId] int NULL,
    [CreatedCompanyId] int NULL, [ModifiedCompanyId] int NULL, [StateCodeId] int NULL, [StatusCodeId] int NULL, [SellerCompanyId] int NULL,
    [BuyerCompanyId] int NULL, [ErpNumber] nvarchar(50) NULL, [StoreCreatedOn] datetime NULL, [CashierId] int NULL, [CashRegisterId] int NULL,
    [StartAmount] decimal(18,2) NULL, [SalesAmount] decimal(18,2) NULL, [ReturnAmount] decimal(18,2) NULL, [SalesDiscountsAmount] decimal(18,2) NULL,
    [ReturnDiscountsAmount] decimal(18,2) NULL, [CashInCashRegisterAmount] decimal(18,2) NULL, [InOutBalanceAmount] decimal(18,2) NULL,
    [CashInOutAmount] decimal(18,2) NULL, [AgreedAmount] decimal(18,2) NULL, [RealizedAmount] decimal(18,2) NULL, [CountedAmount] decimal(18,2) NULL,
    [CustomerReceivableAmount] decimal(18,2) NULL, [CampaignPayment] decimal(18,2) NULL, [CampaignPaymentReceivable] decimal(18,2) NULL,
    [TotalShiftAmount] decimal(18,2) NULL, [CashAmount] decimal(18,2) NULL, [CreditCardTakenWithPosAmount] decimal(18,2) NULL,
    [CreditCardTakenWithoutPosAmount] decimal(18,2) NULL, [TicketAmount] decimal(18,2) NULL, [CreditSaleAmount] decimal(18,2) NULL,
    [CheckInfoAmount] decimal(18,2) NULL, [OtherCouponAmount] decimal(18,2) NULL, [MealVoucherAmount] decimal(18,2) NULL,
    [CampaignVoucherAmount] decimal(18,2) NULL, [MealVoucherRestaurantAmount] decimal(18,2) NULL, [MealVoucherRefundedAmount] decimal(18,2) NULL,
    [MealVoucherReceivableAmount] decimal(18,2) NULL, [MealVoucherMissingPaymentAmount] decimal(18,2) NULL, [CampaignPaymentAmount] decimal(18,2) NULL,
    [MealVoucherCancelAmount] decimal(18,2) NULL, [CreditCardCancelAmount] decimal(18,2) NULL, [CreditSaleReceivedAmount] decimal(18,2) NULL,
    [CashPickupAmount] decimal(18,2) NULL, [CashPickupShiftId] int NULL, [DocumentMasterId] int NULL, [ErrorRecord] nvarchar(max) NULL,
    [RecordStateType] int NULL, [PosCreateMethodType] int NULL, [IsDirty] bit NULL, [ErpMasterDocumentNumber] nvarchar(50) NULL,
    [SaleRevenue] decimal(18,2) NULL, [DiscountRevenue] decimal(18,2) NULL, [ReceivableAmount] decimal(18,2) NULL,
    [EntryDate] datetime NULL, [EftPosAmount] decimal(18,2) NULL, [RecordType] int NULL, [WelfareCardToBePaidAmount] decimal(18,2) NULL,
    [FoodAidAmount] decimal(18,2) NULL, [FoodAidReceivableAmount] decimal(18,2) NULL
GO
CREATE TABLE [dbo].[DocumentShiftPayment] (
    [DocumentShiftPaymentGuid] uniqueidentifier NULL, [DocumentShiftGuid] uniqueidentifier NULL, [OrderNumber] int NULL, [PaymentType] int NULL,
    [Amount] decimal(18,2) NULL, [DocumentCheckCount] int NULL, [Timestamp] datetime NULL DEFAULT GETDATE(), [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [Id] int NULL, [DocumentShiftId] int NULL, [CreatedByUserId] int NULL, [ModifiedByUserId] int NULL, [CreatedCompanyId] int NULL,
    [ModifiedCompanyId] int NULL, [StateCodeId] int NULL, [StatusCodeId] int NULL, [Direction] int NULL, [IsCancel] bit NULL,
    [PaymentTypeId] int NULL, [ErpGroupCode] nvarchar(50) NULL, [SourceRecordId] int NULL, [SourceRecordDetailId] int NULL, [ServiceType] int NULL
)
GO
CREATE TABLE [dbo].[DocumentShiftOFD] (
    [DocumentShiftOFDGuid] uniqueidentifier NULL, [DocumentShiftGuid] uniqueidentifier NULL, [PosStoreGuid] uniqueidentifier NULL,
    [DocumentType] int NULL, [IsSendedToServer] bit NOT NULL DEFAULT 0, [ShiftOFDDocNumber] int NULL, [ShiftOFDDocType] int NULL,
    [ShiftOFDMagicNumber] nvarchar(50) NULL, [ShiftOFDReceiptNumber] int NULL, [ShiftOFDDateTime] datetime NULL, [ShiftOFDQR] nvarchar(500) NULL,
    [ShiftOFDOperatorName] nvarchar(100) NULL, [ShiftOFDOperatorID] nvarchar(50) NULL, [ShiftOFDSign] nvarchar(100) NULL,
    [Timestamp] datetime NULL DEFAULT GETDATE(), [OfficeGuid] uniqueidentifier NULL, [ShopSapCode] nvarchar(30) NULL, [AppInstanceGuid] uniqueidentifier NULL,
    [Id] uniqueidentifier NULL, [RowVersionValue] bigint NULL, [CompanyId] int NULL, [Code] nvarchar(50) NULL, [DocumentShiftId] int NULL,
    [EndDateTime] datetime NULL, [IsDeleted] bit NULL, [JPOSComment] nvarchar(500) NULL, [JPOSCreateDate] nvarchar(50) NULL,
    [JPOSCreateTime] nvarchar(50) NULL, [JPOSCreateUser] nvarchar(100) NULL, [JPOSParam] nvarchar(500) NULL, [JPOSServicedateend] nvarchar(50) NULL,
    [JPOSServicedatestart] nvarchar(50) NULL, [JPOSStatus] nvarchar(50) NULL, [JPOSStoreInfo] nvarchar(500) NULL, [JPOSSumma] decimal(18,2) NULL,
    [JPOSSumma1] decimal(18,2) NULL, [JPOSSumma2] decimal(18,2) NULL, [JPOSSumma3] decimal(18,2) NULL, [JPOSSumma4] decimal(18,2) NULL,
    [JPOSSumma5] decimal(18,2) NULL, [JPOSSumma6] decimal(18,2) NULL, [JPOSSumma8] decimal(18,2) NULL, [JPOSType] nvarchar(50) NULL,
    [LinkDoc] nvarchar(500) NULL, [LinkService] nvarchar(500) NULL, [MerchantName] nvarchar(200) NULL, [MerchantTIN] nvarchar(50) NULL,
    [MerchantVATNUMBER] nvarchar(50) NULL, [Name] nvarchar(200) NULL, [OrganizationId] int NULL, [RRN] nvarchar(50) NULL,
    [ReceiptCount1] int NULL, [ReceiptCount10] int NULL, [ReceiptCount2] int NULL, [ReceiptCount3] int NULL, [ReceiptCount4] int NULL,
    [ReceiptCount5] int NULL, [ReceiptCount6] int NULL, [ReceiptCount8] int NULL, [StaffId] int NULL, [StartDateTime] datetime NULL,
    [StatusId] int NULL, [Sum1] decimal(18,2) NULL, [Sum10] decimal(18,2) NULL, [Sum2] decimal(18,2) NULL, [Sum3] decimal(18,2) NULL,
    [Sum4] decimal(18,2) NULL, [Sum5] decimal(18,2) NULL, [Sum6] decimal(18,2) NULL, [Sum8] decimal(18,2) NULL, [TerminalID] nvarchar(50) NULL,
    [UUID] nvarchar(50) NULL
)
GO
CREATE PROCEDURE [dbo].[GetLastCinchVersion_DocumentShiftOFD]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM DocumentShiftOFD
GO
CREATE TABLE [dbo].[DocumentCheck] (
    [DocumentCheckGuid] uniqueidentifier NOT NULL PRIMARY KEY, [ShopSapCode] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [CashNumber] smallint NULL, [ShiftNumber] int NULL, [DocumentShiftGuid] uniqueidentifier NULL, [DocumentNumber] bigint NULL,
    [IsReturn] bit NULL, [BeginTime] datetime NULL, [EndTime] datetime NULL, [CashierName] nvarchar(30) NULL, [ItemsCount] int NULL,
    [AmountSales] decimal(18,2) NULL, [DiscountSales] decimal(18,2) NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL,
    [DocumentCheckInsurancePolicyGuid] uniqueidentifier NULL, [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentCheckLineItem] (
    [DocumentCheckLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentCheckGuid] uniqueidentifier NULL, [OrderNumber] int NULL,
    [ProductDisplayName] nvarchar(500) NULL, [ProductGuid] uniqueidentifier NULL, [ProductBatchSapCode] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [ProductBatchCode] nvarchar(30) NULL, [Quantity] decimal(18,4) NULL,
    [ProductUnitGuid] uniqueidentifier NULL, [PriceSales] decimal(18,2) NULL, [PriceDiscount] decimal(18,2) NULL, [PriceCost] decimal(18,2) NULL,
    [AmountSales] decimal(18,2) NULL, [AmountSalesVat] decimal(18,2) NULL, [DocumentCheckLineItemDiscountGuid] uniqueidentifier NULL,
    [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL, [UnitNumerator] decimal(18,4) NULL, [UnitDenominator] decimal(18,4) NULL,
    [Score] decimal(18,2) NULL, [ProductLabel] nvarchar(200) NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentCheckLineItemDiscount] (
    [DocumentCheckLineItemDiscountGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentCheckLineItemGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [DiscountType] nvarchar(10) NULL, [Amount] decimal(18,2) NULL, [DiscountCardId] nvarchar(32) NULL,
    [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentCheckPayment] (
    [DocumentCheckPaymentGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentCheckGuid] uniqueidentifier NULL, [OrderNumber] int NULL,
    [PaymentType] int NULL, [Amount] decimal(18,2) NULL, [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentCheckOFD] (
    [DocumentCheckOFDGUID] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentCheckGUID] uniqueidentifier NULL, [TerminalID] nvarchar(50) NULL,
    [ReceiptSeq] int NULL, [DateTime] datetime NULL, [FiscalSign] nvarchar(100) NULL, [AppletVersion] int NULL, [QRCodeURL] nvarchar(500) NULL,
    [OFDCheckSum] nvarchar(100) NULL, [ZReportCount] int NULL, [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[CheckOFD] (
    [CheckOFDGuid] uniqueidentifier NOT NULL PRIMARY KEY, [BillStamp] nvarchar(100) NULL, [PaymentType] int NULL, [OFD] nvarchar(100) NULL,
    [Tin] nvarchar(50) NULL, [PosIdenure] nvarchar(50) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[POS_InsurancePolicyNumber] (
    [DocumentCheckInsurancePolicyGuid] uniqueidentifier NOT NULL PRIMARY KEY, [BusinessPartnerName] nvarchar(100) NULL,
    [BusinessPartnerGuid] uniqueidentifier NULL, [LastName] nvarchar(30) NULL, [FristName] nvarchar(30) NULL, [PatronymicName] nvarchar(30) NULL,
    [InsurancePolicyNumber] nvarchar(100) NULL, [IsSent] bit NOT NULL DEFAULT 0, [IsError] bit NULL, [CreatedDate] datetime NULL DEFAULT GETDATE(),
    [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[CheckInsurancePolicy] (
    [CheckInsurancePolicyGuid] uniqueidentifier NOT NULL PRIMARY KEY, [PolicyCode] nvarchar(50) NULL, [InsuranceCompanyGuid] uniqueidentifier NULL,
    [InsurancePolicy] nvarchar(100) NULL, [BuyDate] datetime NULL, [StartDate] datetime NULL, [EndDate] datetime NULL,
    [SalesBillDocument] nvarchar(50) NULL, [NatioalCode] nvarchar(50) NULL, [Sex] int NULL, [PreviousYearReferencePolicy] nvarchar(100) NULL,
    [StartDatePreviousYearReferencePolicy] datetime NULL, [DiscountDuringPreviousYearInsurance] decimal(18,2) NULL,
    [FaceAmount] decimal(18,2) NULL, [CalculationModulus] decimal(18,4) NULL, [PolicyPrice] decimal(18,2) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentStockTaking] (
    [DocumentStockTakingGuid] uniqueidentifier NOT NULL PRIMARY KEY, [ShopSapCode] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [DocumentNumber] bigint NULL, [PosStoreGuid] uniqueidentifier NULL, [CashierName] nvarchar(30) NULL, [SignedDate] datetime NULL,
    [IsSigned] bit NULL, [Note] nvarchar(1020) NULL, [ItemsCount] int NULL, [TotalSalesStock] decimal(18,2) NULL,
    [TotalSalesFact] decimal(18,2) NULL, [TotalCostStock] decimal(18,2) NULL, [TotalCostFact] decimal(18,2) NULL,
    [DocumentCheckSaleGuid] uniqueidentifier NULL, [DocumentCheckReturnGuid] uniqueidentifier NULL, [IsSendedToServer] bit NOT NULL DEFAULT 0,
    [IsConfirmed] bit NULL, [DocumentServerNumber] nvarchar(50) NULL, [DocumentServerDateTime] datetime NULL, [DocumentSign] nvarchar(200) NULL,
    [DocumentServerUrl] nvarchar(500) NULL, [Timestamp] datetime NULL DEFAULT GETDATE(), [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [DocumentTypeGuid] uniqueidentifier NULL, [XCode] nvarchar(50) NULL, [DocumentStockTakingNote] nvarchar(1020) NULL,
    [DocumentStockTakingCode] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[DocumentStockTakingLineItem] (
    [DocumentStockTakingLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentStockTakingGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductDisplayName] nvarchar(500) NULL, [ProductGuid] uniqueidentifier NULL, [ProductBatchSapCode] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [ProductBatchCode] nvarchar(30) NULL, [QuantityStock] decimal(18,4) NULL,
    [QuantityFact] decimal(18,4) NULL, [ProductUnitGuid] uniqueidentifier NULL, [TotalSalesStock] decimal(18,2) NULL,
    [TotalSalesFact] decimal(18,2) NULL, [TotalCostStock] decimal(18,2) NULL, [TotalCostFact] decimal(18,2) NULL,
    [UnitNumerator] decimal(18,4) NULL, [UnitDenominator] decimal(18,4) NULL, [ProductUnitInfoGuid] uniqueidentifier NULL,
    [PriceCost] decimal(18,2) NULL, [PriceSales] decimal(18,2) NULL, [Series] nvarchar(30) NULL, [ExpirationDate] datetime NULL,
    [Timestamp] datetime NULL DEFAULT GETDATE(), [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [DocumentStockTakingLineItemType] int NULL, [ProductName] nvarchar(500) NULL, [UnitGuid] uniqueidentifier NULL,
    [StockGuid] uniqueidentifier NULL, [Quantity] decimal(18,4) NULL, [ProductPurchasePrice] decimal(18,2) NULL, [ExportedPrintCount] int NULL
)
GO
CREATE PROCEDURE [dbo].[GetDocumentStockTakingMaxTimestamp]
AS
SELECT ISNULL(MAX(RowVersionValue), 0) FROM DocumentStockTaking
GO
CREATE TABLE [dbo].[DocumentStorageMovement] (
    [DocumentStorageMovementGuid] uniqueidentifier NOT NULL PRIMARY KEY, [ShopSapCode] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [DocumentNumber] bigint NULL, [PosStoreFromGuid] uniqueidentifier NULL, [PosStoreToGuid] uniqueidentifier NULL, [CashierName] nvarchar(30) NULL,
    [SignedDate] datetime NULL, [IsSigned] bit NULL, [Note] nvarchar(1020) NULL, [ItemsCount] int NULL, [TotalSales] decimal(18,2) NULL,
    [TotalCost] decimal(18,2) NULL, [IsSentToServer] bit NOT NULL DEFAULT 0, [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [DocumentStorageMovementId] int NULL, [DocumentTime] nvarchar(20) NULL, [DocumentRemarks] nvarchar(1020) NULL, [WarehouseId] int NULL,
    [WarehouseGuid] uniqueidentifier NULL, [IsPosted] bit NULL, [CreatedOnUtc] datetime NULL, [EnumDocumentStorageMovementType] int NULL,
    [IsSuccess] bit NULL, [BalanceQty] decimal(18,4) NULL, [SyncId] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[DocumentStorageMovementLineItem] (
    [DocumentStorageMovementLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentStorageMovementGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductDisplayName] nvarchar(500) NULL, [ProductGuid] uniqueidentifier NULL, [ProductBatchSapCode] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [ProductBatchCode] nvarchar(30) NULL, [Quantity] decimal(18,4) NULL,
    [ProductUnitGuid] uniqueidentifier NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL, [UnitNumerator] decimal(18,4) NULL,
    [UnitDenominator] decimal(18,4) NULL, [ProductUnitInfoGuid] uniqueidentifier NULL, [BatchOperationInGuid] uniqueidentifier NULL,
    [IsSentToServer] bit NOT NULL DEFAULT 0, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [DetailId] int NULL, [ItemGuid] uniqueidentifier NULL, [ItemId] int NULL, [CreatedOnUtc] datetime NULL, [Qty] decimal(18,4) NULL,
    [SyncId] uniqueidentifier NULL
)
GO
CREATE PROCEDURE [dbo].[spGetLastDocumentStorageMovementIndex]
AS
SELECT ISNULL(MAX(DocumentStorageMovementId), 0) FROM DocumentStorageMovement
GO
ALTER TABLE [dbo].[DocumentWriteOff] ADD
    [ShopSapCode] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [DocumentNumber] bigint NULL, [PosStoreFromGuid] uniqueidentifier NULL, [DocumentWriteOffReasonGuid] uniqueidentifier NULL,
    [CashierName] nvarchar(30) NULL, [SignedDate] datetime NULL, [IsSigned] bit NULL, [Note] nvarchar(1020) NULL,
    [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL, [IsSentToServer] bit NOT NULL DEFAULT 0, [RowVersionValue] bigint NULL,
    [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL,
    [DocumentWriteOffId] int NULL, [DocumentTime] nvarchar(20) NULL, [DocumentRemarks] nvarchar(1020) NULL, [WarehouseId] int NULL,
    [WarehouseGuid] uniqueidentifier NULL, [TotalAmount] decimal(18,2) NULL, [VatTotalAmount] decimal(18,2) NULL,
    [GrandTotalAmount] decimal(18,2) NULL, [RoundedGrandTotalAmount] decimal(18,2) NULL, [IsPosted] bit NULL, [CreatedOnUtc] datetime NULL,
    [ConfirmedOnUtc] datetime NULL, [EnumDocumentWriteOffType] int NULL, [BalanceQty] decimal(18,4) NULL,
    [SyncId] uniqueidentifier NULL, [WeekNumber] int NULL, [WeekDayName] nvarchar(20) NULL
GO
ALTER TABLE [dbo].[DocumentWriteOffLineItem] ADD
    [DetailId] int NULL,
    [ItemGuid] uniqueidentifier NULL, [ItemId] int NULL, [CreatedOnUtc] datetime NULL, [Qty] decimal(18,4) NULL,
    [IsSentToServer] bit NOT NULL DEFAULT 0, [SyncId] uniqueidentifier NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL,
    [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
GO
CREATE PROCEDURE [dbo].[spGetLastDocumentWriteOffIndex]
AS
SELECT ISNULL(MAX(DocumentWriteOffId), 0) FROM DocumentWriteOff
GO
CREATE TABLE [dbo].[Document_ReturnToSupplier] (
    [DocumentReturnToSupplierGuid] uniqueidentifier NOT NULL PRIMARY KEY, [ShopSapCode] nvarchar(30) NULL, [DocumentDate] datetime NULL,
    [DocumentNumber] bigint NULL, [DocumentReturnToSupplierOrderNumber] bigint NULL, [DocumentInboundDeliveryOrderGuid] uniqueidentifier NULL,
    [DocumentInboundDeliveryOrderNumber] nvarchar(15) NULL, [PosStoreFromGuid] uniqueidentifier NULL, [CashierName] nvarchar(30) NULL,
    [SignedDate] datetime NULL, [IsSigned] bit NULL, [ItemsCount] int NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL,
    [IsPending] bit NOT NULL DEFAULT 1, [Note] nvarchar(1020) NULL, [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL,
    [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL, [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[Document_ReturnToSupplierLineItem] (
    [DocumentReturnToSupplierLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentReturnToSupplierGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductDisplayName] nvarchar(500) NULL, [ProductGuid] uniqueidentifier NULL, [ProductBatchSapCode] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [ProductBatchCode] nvarchar(30) NULL, [Series] nvarchar(30) NULL, [ExpirationDate] datetime NULL,
    [Quantity] decimal(18,4) NULL, [ProductUnitGuid] uniqueidentifier NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL,
    [UnitNumerator] decimal(18,4) NULL, [UnitDenominator] decimal(18,4) NULL, [ProductUnitInfoGuid] uniqueidentifier NULL,
    [ConfirmedDocumentInboundDeliveryLineItemGuid] uniqueidentifier NULL, [ConfirmedQuantity] decimal(18,4) NULL, [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[Document_ReturnToSupplierOrder] (
    [DocumentReturnToSupplierOrderGuid] uniqueidentifier NOT NULL PRIMARY KEY, [ShopSapCode] nvarchar(30) NULL, [SupplierSapCode] nvarchar(30) NULL,
    [DocumentDate] datetime NULL, [DocumentNumber] bigint NULL, [PosStoreFromGuid] uniqueidentifier NULL, [CashierName] nvarchar(30) NULL,
    [SignedDate] datetime NULL, [IsSigned] bit NULL, [ItemsCount] int NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL,
    [IsAutoReturn] bit NULL, [Status] int NULL, [DocumentInboundDeliveryOrderNumber] nvarchar(15) NULL,
    [DocumentInboundDeliveryOrderGuid] uniqueidentifier NULL, [IsPending] bit NOT NULL DEFAULT 1, [Note] nvarchar(1020) NULL,
    [RowVersionValue] bigint NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[Document_ReturnToSupplierOrderLineItem] (
    [DocumentReturnToSupplierOrderLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentReturnToSupplierOrderGuid] uniqueidentifier NULL,
    [OrderNumber] int NULL, [ProductDisplayName] nvarchar(500) NULL, [ProductGuid] uniqueidentifier NULL, [ProductBatchSapCode] nvarchar(30) NULL,
    [ProductBatchGuid] uniqueidentifier NULL, [ProductBatchCode] nvarchar(30) NULL, [Quantity] decimal(18,4) NULL,
    [ProductUnitGuid] uniqueidentifier NULL, [TotalSales] decimal(18,2) NULL, [TotalCost] decimal(18,2) NULL, [UnitNumerator] decimal(18,4) NULL,
    [UnitDenominator] decimal(18,4) NULL, [ProductUnitInfoGuid] uniqueidentifier NULL, [Series] nvarchar(30) NULL, [ExpirationDate] datetime NULL,
    [ConfirmedDocumentInboundDeliveryLineItemGuid] uniqueidentifier NULL, [ConfirmedQuantity] decimal(18,4) NULL,
    [ConfirmedProductUnitGuid] uniqueidentifier NULL, [CreatedOn] datetime NULL, [ModifiedOn] datetime NULL, [CreatedBy] nvarchar(100) NULL,
    [ModifiedBy] nvarchar(100) NULL, [GcRecord] int NULL
)
GO
-- Tables the return-to-supplier restore services write (not the Document_ ones the till posts).
CREATE TABLE [dbo].[DocumentReturnToSupplier] (
    [DocumentReturnToSupplierGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentTypeGuid] uniqueidentifier NULL, [XCode] nvarchar(50) NULL,
    [DocumentReturnToSupplierNote] nvarchar(1020) NULL, [ItemsCount] int NULL, [Amount] decimal(18,2) NULL, [GcRecord] int NULL,
    [DocumentReturnToSupplierCode] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[DocumentReturnToSupplierLineItem] (
    [DocumentReturnToSupplierLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentReturnToSupplierGuid] uniqueidentifier NULL,
    [DocumentReturnToSupplierLineItemType] int NULL, [ProductGuid] uniqueidentifier NULL, [ProductName] nvarchar(500) NULL,
    [UnitGuid] uniqueidentifier NULL, [StockGuid] uniqueidentifier NULL, [Quantity] decimal(18,4) NULL, [ProductPurchasePrice] decimal(18,2) NULL,
    [ExportedPrintCount] int NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentReturnToSupplierOrder] (
    [DocumentReturnToSupplierOrderGuid] uniqueidentifier NOT NULL PRIMARY KEY, [IsLiningUp] bit NULL, [GcRecord] int NULL
)
GO
CREATE TABLE [dbo].[DocumentReturnToSupplierOrderLineItem] (
    [DocumentReturnToSupplierOrderLineItemGuid] uniqueidentifier NOT NULL PRIMARY KEY, [DocumentReturnToSupplierOrderGuid] uniqueidentifier NULL,
    [CommodityGuid] uniqueidentifier NULL, [BatchNumberGuid] uniqueidentifier NULL, [UnitGuid] uniqueidentifier NULL,
    [ConvertCoefficient] decimal(18,4) NULL, [ConvertName] nvarchar(50) NULL, [PriceMode] int NULL, [BillPrice] decimal(18,2) NULL,
    [IsReturn] bit NULL, [ReturnedBillQuantity] decimal(18,4) NULL, [ReturnedQuantity] decimal(18,4) NULL,
    [ReturnedQuantityInFirstUnit] decimal(18,4) NULL, [ReturnedCalculationMode] int NULL, [IsReGoods] bit NULL,
    [ReGoodsBillQuantity] decimal(18,4) NULL, [ReGoodsQuantity] decimal(18,4) NULL, [ReGoodsQuantityInFirstUnit] decimal(18,4) NULL,
    [ReGoodsCalculationMode] int NULL, [GcRecord] int NULL
)
GO
