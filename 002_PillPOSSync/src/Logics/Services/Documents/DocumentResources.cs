namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// SQL of DocumentInboundDeliveryService.
    /// </summary>
    public static class QueryResource
    {
        public const string QueryProejectDocumentInboundDeliveryMaxRowVersion = "";
        public const string QueryProjectDocumentInboundDeliveryByDocumentPosted = "";
        public const string QueryProjectDocumentInboundDeliveryLineItemsByDocumentGuid = "";
        public const string QueryProjectDocumentInboundDeliveryUpdateDocumentPosted = "";
        public const string QueryProjectGetBusinessPartnerInitialization = "";
        public const string QueryProjectGetDocumentInboundDeliveryByDocumentGuidAndRowVersion = "";
        public const string QueryProejectUpdateDocumentInboundDeliverySetRowVersionValueById = "";
        public const string QueryProjectGetDefaultMarkupPersent = "";
        public const string QueryProjectUpsertDocumentInboundDelivery = "";
        public const string QueryProjectCheckProductHasMargin = "";
        public const string QueryProjectUpsertDocumentInboundDeliveryLineItem = "";
        public const string QueryProejectUpdateDocumentIfSuccess = "";
    }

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
        public const string ODATA_DOCUMENT_INBOUND_DELIVERY = "DocumentInboundDelivery?$filter=(RowVersionValue gt {0})&$orderby=RowVersionValue asc";
        public const string ODATA_SAVE_DOCUMENT_INBOUND_DELIVERY = "DocumentInboundDelivery";
        public const string AUTH_HEADER_SCHEME = "Bearer";
        public const string HTTPRequestErrorMessage = "HttpStatusCode: {0}";
    }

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
        public const string DocumentGetNewestItemToSendSqlCommand = "";
        public const string DocumentLineItemGetByDocumentIdSqlCommand = "";
        public const string DocumentItemManipulateSqlCommand = "";
        public const string DocumentDocumentManipulateSqlCommand = "";
    }

    /// <summary>
    /// SQL of DocumentStorageMovementService.
    /// </summary>
    public static class StorageMovementDocumentSqlQuery
    {
        public const string DocumentGetNewestItemToSendSqlCommand = "";
        public const string DocumentLineItemGetByDocumentIdSqlCommand = "";
        public const string DocumentDocumentManipulateSqlCommand = "";
    }
}
