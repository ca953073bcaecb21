/*
 * Fixed text for the inbound delivery order sync: Turkish log and error messages, the names and
 * EXEC texts of its stored procedures, its REST paths and the authorization scheme. Messages with
 * {0} or {1} are meant to be filled with string.Format. Procedure EXEC texts pass parameters by
 * position, so their order has to match the procedure's own parameter list.
 */
namespace Pill.POS.Sync.Logics.Resources
{
    /// <summary>
    /// Several entries come in pieces with a leading or trailing space, such as DocumentSigning3
    /// and SyncCompleted, so they can be joined to a document number without adding a space.
    /// </summary>
    public static class Localization
    {
        public const string DocumentInboundDeliveryOrder = "DocumentInboundDeliveryOrder";
        /// <summary>
        /// {0} is the HTTP status code of a failed server call; the text reads "Server error.
        /// StatusCode: {0}".
        /// </summary>
        public const string Response2 = "Sunucu hatası. StatusCode: {0}";
        public const string PostDocument3 = "StatusCode: {0}";
        /// <summary>
        /// {0} is the row version the request started from and {1} is how many records the server
        /// returned. The text is the same as SystemResource.LogSyncCountRecordFromServer.
        /// </summary>
        public const string MaxRowVersionControl = "Row Version: [{0}] - Sunucudan gelen kayıt sayısı: [{1}]";
        /// <summary>
        /// {0} is the document number and {1} the date it was signed; the message says a signed
        /// document can't be updated.
        /// </summary>
        public const string BelgeImzalandiSpecific = "{0} numaralı belge {1} tarihinde imzalandı, güncellenemez.";
        public const string BSError1 = "Kaynak vergi mükellefi (BusinessPartner) bulunamadı.";
        public const string BSError2 = "Belge başlığı kaydedilemedi.";
        public const string ItemCountError = "Belge satır sayısı, kaydedilen satır sayısı ile uyuşmuyor.";
        public const string TotalSalesError = "Belge satış toplamı, kaydedilen satırların toplamı ile uyuşmuyor.";
        public const string PostDocument1 = "Belge sunucuya gönderiliyor: ";
        public const string PostDocument2 = "Belge gönderilemedi. ";
        public const string DocumentSigning1 = "Belge ";
        public const string DocumentSigning2 = "İade/ödünç belgesi onaylanıyor: ";
        public const string DocumentSigning3 = " onaylandı.";
        public const string MainLogs = "Belge ";
        public const string SyncCompleted = " senkronize edildi.";
        public const string DataDBSave = "Belge veritabanına kaydedildi.";
        public const string CreatedByName = "Oluşturan: ";
        public const string ModifiedByName = "Değiştiren: ";
    }

    /// <summary>
    /// SQL of DocumentInboundDeliveryOrderService.
    /// </summary>
    public static class DatabaseProcedures
    {
        /// <summary>
        /// Only a procedure name, with no parameter list, unlike the EXEC texts further down, which
        /// name their parameters.
        /// </summary>
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER_GET = "dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_GET";
        public const string SP_CONTROL_SOURCETAXPAYER_SYNCCODE = "dbo.SP_CONTROL_SOURCETAXPAYER_SYNCCODE";
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER = "EXEC dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER @DocumentInboundDeliveryOrderGuid, @DocumentNumber, @DocumentDate, @ConsignorSapCode, @ConsigneeSapCode, @PosStoreGuid, @ContractNumber, @ContractDate, @DeliveryType, @ExtOrderNum, @SignedDate, @IsSigned, @ItemsCount, @TotalSales, @IsForReturn, @Note, @RowVersionValue, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @GcRecord";
        /// <summary>
        /// Sets the stored ItemsCount for one order, identified by its guid.
        /// </summary>
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER_UPDATE = "EXEC dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_UPDATE @DocumentInboundDeliveryOrderGuid, @ItemsCount";
        /// <summary>
        /// Called with the order's guid only; it marks the post as done.
        /// </summary>
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_DONE = "EXEC dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_DONE @DocumentInboundDeliveryOrderGuid";
        /// <summary>
        /// Takes the same single guid as POST_DONE; this one is for a post that did not complete.
        /// </summary>
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_NOT_COMPLETED_UPDATE = "EXEC dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_NOT_COMPLETED_UPDATE @DocumentInboundDeliveryOrderGuid";
        public const string SP_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM = "dbo.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM";
        public const string SP_CONTROL_GIBORTAONAY_PENDING = "dbo.SP_CONTROL_GIBORTAONAY_PENDING";
        public const string SP_CONTROL_GIBORTAONAY_DONE = "dbo.SP_CONTROL_GIBORTAONAY_DONE";
        public const string SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER = "dbo.SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER";
        public const string SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM = "dbo.SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM";
    }

    public static class SyncPaths
    {
        /// <summary>
        /// {0} is filled with the local maximum row version; for example, 1500 gives
        /// "DocumentInboundDeliveryOrder/GetSinceRowVersion?sinceRowVersionNumber=1500".
        /// </summary>
        public const string DOCUMENT_INBOUND_DELIVERY_ORDER_GET_OP = "DocumentInboundDeliveryOrder/GetSinceRowVersion?sinceRowVersionNumber={0}";
        public const string DOCUMENT_INBOUND_DELIVERY_ORDER_POST_OP = "DocumentInboundDeliveryOrder/Post";
    }

    public static class AppResources
    {
        /// <summary>
        /// Goes with the token from TokenManager in the Authorization header, as "Bearer
        /// &lt;token&gt;".
        /// </summary>
        public const string AuthorizationHeaderScheme = "Bearer";
    }
}
