/*
 * SQL and message text for the document services. These cover fetching inbound deliveries and
 * sending signed ones, and taking the newest unsent write-off or storage movement document,
 * reading its lines and marking it sent. SQL parameters are named with @ and must be bound by the
 * caller under exactly those names. The message classes hold Turkish text, some with {0}
 * placeholders for string.Format.
 */
namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// SQL of DocumentInboundDeliveryService.
    /// </summary>
    public static class QueryResource
    {
        /// <summary>
        /// A stored procedure name with no parameter list.
        /// </summary>
        public const string QueryProejectDocumentInboundDeliveryMaxRowVersion = "dbo.spDocumentInboundDeliveryMaxRowVersion";
        /// <summary>
        /// Returns at most one document per run: the signed, not yet posted one with the lowest
        /// RowVersionValue. It returns nothing once every signed document has been posted.
        /// </summary>
        public const string QueryProjectDocumentInboundDeliveryByDocumentPosted = "SELECT TOP 1 * FROM DocumentInboundDelivery WHERE IsSigned = 1 AND DocumentPosted = 0 ORDER BY RowVersionValue";
        public const string QueryProjectDocumentInboundDeliveryLineItemsByDocumentGuid = "SELECT * FROM DocumentInboundDeliveryLineItem WHERE DocumentInboundDeliveryGuid = @DocumentGuid ORDER BY OrderNumber";
        /// <summary>
        /// Once DocumentPosted is 1, the TOP 1 query above stops picking this document. If this
        /// update is skipped after a post, the next run sends the same document again.
        /// </summary>
        public const string QueryProjectDocumentInboundDeliveryUpdateDocumentPosted = "UPDATE DocumentInboundDelivery SET DocumentPosted = 1 WHERE DocumentInboundDeliveryGuid = @DocumentInboundDeliveryGuid";
        /// <summary>
        /// Returns at most one row; an empty result means no business partner is marked current.
        /// </summary>
        public const string QueryProjectGetBusinessPartnerInitialization = "SELECT TOP 1 * FROM [Organization].[BusinessPartner] WHERE IsCurrent = 1";
        /// <summary>
        /// Filters on the guid alone; there is no row-version condition.
        /// </summary>
        public const string QueryProjectGetDocumentInboundDeliveryByDocumentGuidAndRowVersion = "SELECT * FROM DocumentInboundDelivery WHERE DocumentInboundDeliveryGuid = @DocumentGuid";
        public const string QueryProejectUpdateDocumentInboundDeliverySetRowVersionValueById = "UPDATE DocumentInboundDelivery SET RowVersionValue = @Id WHERE DocumentInboundDeliveryGuid = @DocumentGuid";
        /// <summary>
        /// ISNULL turns a NULL DefaultCharge into 0. When no partner is current there is no row at
        /// all, so the caller gets no value rather than 0.
        /// </summary>
        public const string QueryProjectGetDefaultMarkupPersent = "SELECT TOP 1 ISNULL(DefaultCharge, 0) FROM [Organization].[BusinessPartner] WHERE IsCurrent = 1";
        /// <summary>
        /// Deletes any row with the same guid and then inserts, in one batch, so a document
        /// received again replaces the old one completely. Columns left out of the 22-column list,
        /// such as DocumentPosted and SyncSuccess, start again from their defaults.
        /// </summary>
        public const string QueryProjectUpsertDocumentInboundDelivery = "DELETE FROM DocumentInboundDelivery WHERE DocumentInboundDeliveryGuid = @DocumentInboundDeliveryGuid; "
            + "INSERT INTO DocumentInboundDelivery (DocumentInboundDeliveryGuid, DocumentInnerNumber, DocumentNumber, DocumentInboundDeliveryOrderNumber, DocumentDate, ConsignorSapCode, ConsigneeSapCode, PosStoreGuid, ReceiptType, ContractNumber, ContractDate, SignedDate, IsSigned, ItemsCount, TotalSales, Note, RowVersionValue, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, GcRecord) "
            + "VALUES (@DocumentInboundDeliveryGuid, @DocumentInnerNumber, @DocumentNumber, @DocumentInboundDeliveryOrderNumber, @DocumentDate, @ConsignorSapCode, @ConsigneeSapCode, @PosStoreGuid, @ReceiptType, @ContractNumber, @ContractDate, @SignedDate, @IsSigned, @ItemsCount, @TotalSales, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord)";
        /// <summary>
        /// Returns one row holding bit 1 when the product has a ProfitMargin above 0; otherwise it
        /// returns no row, not 0.
        /// </summary>
        public const string QueryProjectCheckProductHasMargin = "SELECT TOP 1 CAST(1 AS bit) FROM erp.ProductPriceSales WHERE ProductGuid = @ProductGuid AND ProfitMargin > 0";
        /// <summary>
        /// A stored procedure name; its parameters are not listed here.
        /// </summary>
        public const string QueryProjectUpsertDocumentInboundDeliveryLineItem = "dbo.PDT_InboundDeliveryLineItem_SP";
        public const string QueryProejectUpdateDocumentIfSuccess = "UPDATE DocumentInboundDelivery SET SyncSuccess = 1 WHERE DocumentInboundDeliveryGuid = @DocumentInboundDeliveryGuid";
    }

    /// <summary>
    /// ItemCountNotMatchErrorMessage and TotalSalesNotMatchErrorMessage have the same text as
    /// Localization.ItemCountError and TotalSalesError.
    /// </summary>
    public static class ErrorResource
    {
        public const string SyncErrorTitle = "Senkronizasyon hatası: ";
        public const string DocumentNumberWithError = "Belge gönderilemedi. ";
        public const string TryToUpdateSignedDocument = "İmzalanmış belge güncellenemez: ";
        public const string ItemCountNotMatchErrorMessage = "Belge satır sayısı, kaydedilen satır sayısı ile uyuşmuyor.";
        public const string TotalSalesNotMatchErrorMessage = "Belge satış toplamı, kaydedilen satırların toplamı ile uyuşmuyor.";
    }

    public static class IntegrationResource
    {
        /// <summary>
        /// OData query. For {0} = 1500 it asks for rows with RowVersionValue above 1500 in
        /// ascending order, so the last row returned has the highest version.
        /// </summary>
        public const string ODATA_DOCUMENT_INBOUND_DELIVERY = "DocumentInboundDelivery?$filter=(RowVersionValue gt {0})&$orderby=RowVersionValue asc";
        public const string ODATA_SAVE_DOCUMENT_INBOUND_DELIVERY = "DocumentInboundDelivery";
        public const string AUTH_HEADER_SCHEME = "Bearer";
        /// <summary>
        /// {0} is the HTTP status code of the failed request.
        /// </summary>
        public const string HTTPRequestErrorMessage = "HttpStatusCode: {0}";
    }

    /// <summary>
    /// LogModifiedBy and LogService start with a space and LogCreatedBy ends with one. Appended in
    /// that order with two names, they read "Oluşturan: A Değiştiren: B
    /// (DocumentInboundDeliveryService)".
    /// </summary>
    public static class SystemResource
    {
        public const string LogSyncCountRecordFromServer = "Row Version: [{0}] - Sunucudan gelen kayıt sayısı: [{1}]";
        public const string SetupConfigInitializationNotFound = "Mağaza tanımı (BusinessPartner) bulunamadı.";
        public const string WrongConfiguration = "Belge başka bir mağazaya ait, yapılandırma hatalı.";
        public const string SyncSuccessMessage = "Belge başarıyla kaydedildi.";
        public const string LogCreatedBy = "Oluşturan: ";
        public const string LogModifiedBy = " Değiştiren: ";
        public const string LogService = " (DocumentInboundDeliveryService)";
    }

    public static class CharResource
    {
        /// <summary>
        /// Windows line endings; the second adds a tab so a follow-on line is indented under the
        /// first.
        /// </summary>
        public const string NewRowCharacter = "\r\n";
        public const string NewRowWithTabCharacter = "\r\n\t";
    }

    public static class LogResource
    {
        public const string PostStartDocumentToServer = "Belge sunucuya gönderiliyor: ";
        public const string PostEndDocumentToServer = "Belge sunucuya gönderildi: ";
    }

    public static class MasterDataResource
    {
        public const string DocumentInboundDelivery = "DocumentInboundDelivery";
    }

    /// <summary>
    /// SQL of DocumentWriteOffService.
    /// </summary>
    public static class WriteOffDocumentSqlQueries
    {
        /// <summary>
        /// Unlike the inbound delivery query, this takes the newest unsent document by
        /// DocumentDate, so older unsent ones wait until the newer ones are sent.
        /// </summary>
        public const string DocumentGetNewestItemToSendSqlCommand = "SELECT TOP 1 * FROM DocumentWriteOff WHERE IsSentToServer = 0 ORDER BY DocumentDate DESC";
        /// <summary>
        /// Lines come back in DetailId order.
        /// </summary>
        public const string DocumentLineItemGetByDocumentIdSqlCommand = "SELECT * FROM DocumentWriteOffLineItem WHERE DocumentWriteOffGuid = @DocumentWriteOffGuid ORDER BY DetailId";
        /// <summary>
        /// Changes only the header, setting both IsSigned and IsSentToServer; the lines keep their
        /// flags.
        /// </summary>
        public const string DocumentItemManipulateSqlCommand = "UPDATE DocumentWriteOff SET IsSigned = 1, IsSentToServer = 1 WHERE DocumentWriteOffGuid = @DocumentWriteOffGuid";
        /// <summary>
        /// Two statements in one batch that set the header and all its lines to sent. The
        /// newest-unsent query then skips this document.
        /// </summary>
        public const string DocumentDocumentManipulateSqlCommand = "UPDATE DocumentWriteOff SET IsSentToServer = 1 WHERE DocumentWriteOffGuid = @DocumentWriteOffGuid; "
            + "UPDATE DocumentWriteOffLineItem SET IsSentToServer = 1 WHERE DocumentWriteOffGuid = @DocumentWriteOffGuid";
    }

    /// <summary>
    /// SQL of DocumentStorageMovementService.
    /// </summary>
    public static class StorageMovementDocumentSqlQuery
    {
        /// <summary>
        /// Picks the newest unsent storage movement by DocumentDate; it returns no row when all of
        /// them have been sent.
        /// </summary>
        public const string DocumentGetNewestItemToSendSqlCommand = "SELECT TOP 1 * FROM DocumentStorageMovement WHERE IsSentToServer = 0 ORDER BY DocumentDate DESC";
        public const string DocumentLineItemGetByDocumentIdSqlCommand = "SELECT * FROM DocumentStorageMovementLineItem WHERE DocumentStorageMovementGuid = @DocumentStorageMovementGuid ORDER BY OrderNumber";
        /// <summary>
        /// Marks the header and every line as sent in one batch, in the same way as the write-off
        /// version.
        /// </summary>
        public const string DocumentDocumentManipulateSqlCommand = "UPDATE DocumentStorageMovement SET IsSentToServer = 1 WHERE DocumentStorageMovementGuid = @DocumentStorageMovementGuid; "
            + "UPDATE DocumentStorageMovementLineItem SET IsSentToServer = 1 WHERE DocumentStorageMovementGuid = @DocumentStorageMovementGuid";
    }
}
