/*
 * Pulls shift documents page by page from the BuyerCompany API and writes each page's shifts, then
 * their payment rows, into the local SQL Server database. The page key is the largest local
 * DocumentShift Id, read again before every request. The loop ends at the first empty page. Errors
 * thrown anywhere in the loop are caught by Restore, which marks the shared result failed and
 * returns it.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentShift : BaseRestoreService<DocumentShift>, IRestoreService
    {
        public RestoreDocumentShift(string token) : base(token)
        {

        }

        /// <summary>
        /// Sets the service type first, so a failed result is still labelled. Any exception from
        /// the API call, deserialisation or inserts becomes IsSuccess = false, with the error text
        /// added to the message.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = "DocumentShift";
                return GetAndInsertObjects();
            }
            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Veri eşitlemede hata oluştu: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Veri eşitlemede hata oluştu: " + ExceptionHelper.GetErrorMessage(ex));
                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            // Each pass asks the API for documents after the current local maximum Id. Because a
            // page's shifts are inserted before the next pass, the next MAX(Id) moves forward.
            // Example: local max 120, a page whose highest Id is 150 is inserted, the next request
            // uses 150, and an empty reply ends the loop.
            bool isNextPage;
            do
            {
                var maxValue = GetMaxValue();
                var response = GetObjectsFromApi($"BuyerCompany/Documents/GetShiftDocuments/{maxValue}");
                // A failed status throws after storing the response body in the result, so nothing
                // from this page is written. Earlier pages remain.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"Document Shift Api araması internal server hatası döndürdü. {response.StatusCode} \r\n " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception($"Request Başarısız Oldu. Hata Kodu {response.StatusCode} \r\n " + response.Content.ReadAsStringAsync().Result);
                }
                var result = JsonConvert.DeserializeObject<List<DocumentShift>>(response.Content.ReadAsStringAsync().Result);
                isNextPage = result.Count > 0;
                SyncLogManager.Info(maxValue + ". Id'den sonraki Document Kaydı Çekiliyor. Kayıt Sayısı: " + result.Count);
                _syncResult.Message?.AppendLine(maxValue + ". Id'den sonraki Document Kaydı Çekiliyor. Kayıt Sayısı: " + result.Count);
                if (result.Count > 0)
                {
                    InsertObjects(result);
                    // Payments are inserted after their shifts, and only for pages with at least
                    // one shift.
                    InsertDocumentShiftPayment(result);
                }
            } while (isNextPage);
            return _syncResult;
        }

        public override long GetMaxValue()
        {
            // MAX over an empty table yields NULL, which is read as a null int? and turned into 0,
            // so the first request starts from 0. The value is read as int and widened to the long
            // return type.
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.QueryFirstOrDefault<int?>("SELECT MAX(Id) FROM DocumentShift") ?? 0;
        }

        public override void InsertObjects(List<DocumentShift> documents)
        {
            SyncLogManager.Info("Document Shift Kaydı Localde Oluşturuluyor");
            _syncResult.Message?.AppendLine("Document Shift Kaydı Localde Oluşturuluyor");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(@"INSERT INTO dbo.DocumentShift (Id, DocumentNumber, StoreId, RevisionNumber, ErpInvoiceNumber, FiscalSymbol, FiscalNumber, DocumentDate, CreatedByUserId, ModifiedByUserId, CreatedCompanyId, ModifiedCompanyId, CreatedOn, ModifiedOn, StateCodeId, StatusCodeId, SellerCompanyId, BuyerCompanyId, ErpNumber, StoreCreatedOn, CashierId, CashRegisterId, StartAmount, SalesAmount, ReturnAmount, SalesDiscountsAmount, ReturnDiscountsAmount, CashInCashRegisterAmount, InOutBalanceAmount, CashInOutAmount, AgreedAmount, RealizedAmount, CountedAmount, CustomerReceivableAmount, CampaignPayment, CampaignPaymentReceivable, TotalShiftAmount, CashAmount, CreditCardTakenWithPosAmount, CreditCardTakenWithoutPosAmount, TicketAmount, CreditSaleAmount, CheckInfoAmount, OtherCouponAmount, MealVoucherAmount, CampaignVoucherAmount, MealVoucherRestaurantAmount, MealVoucherRefundedAmount, MealVoucherReceivableAmount, MealVoucherMissingPaymentAmount, CampaignPaymentAmount, MealVoucherCancelAmount, CreditCardCancelAmount, CreditSaleReceivedAmount, CashPickupAmount, CashPickupShiftId, DocumentMasterId, ErrorRecord, RecordStateType, PosCreateMethodType, IsDirty, ErpMasterDocumentNumber, SaleRevenue, DiscountRevenue, PaidAmount, ReceivableAmount, EntryDate, EftPosAmount,RecordType,WelfareCardToBePaidAmount,FoodAidAmount,FoodAidReceivableAmount)
                                                        VALUES(@Id, @DocumentNumber, @StoreId, @RevisionNumber, @ErpInvoiceNumber, @FiscalSymbol, @FiscalNumber, @DocumentDate, @CreatedByUserId, @ModifiedByUserId, @CreatedCompanyId, @ModifiedCompanyId, @CreatedOn, @ModifiedOn, @StateCodeId, @StatusCodeId, @SellerCompanyId, @BuyerCompanyId, @ErpNumber, @StoreCreatedOn,@CashierId,@CashRegisterId,@StartAmount,@SalesAmount,@ReturnAmount,@SalesDiscountsAmount,@ReturnDiscountsAmount,@CashInCashRegisterAmount,@InOutBalanceAmount,@CashInOutAmount,@AgreedAmount,@RealizedAmount,@CountedAmount,@CustomerReceivableAmount,@CampaignPayment,@CampaignPaymentReceivable,@TotalShiftAmount,@CashAmount,@CreditCardTakenWithPosAmount,@CreditCardTakenWithoutPosAmount,
                                                                @TicketAmount,@CreditSaleAmount,@CheckInfoAmount,@OtherCouponAmount,@MealVoucherAmount,@CampaignVoucherAmount,@MealVoucherRestaurantAmount,@MealVoucherRefundedAmount,@MealVoucherReceivableAmount,@MealVoucherMissingPaymentAmount,@CampaignPaymentAmount,@MealVoucherCancelAmount,@CreditCardCancelAmount,@CreditSaleReceivedAmount,@CashPickupAmount,@CashPickupShiftId,@DocumentMasterId,@ErrorRecord,@RecordStateType,@PosCreateMethodType,@IsDirty,@ErpMasterDocumentNumber,
                                                                @SaleRevenue,@DiscountRevenue,@PaidAmount,@ReceivableAmount,@EntryDate, @EftPosAmount,@RecordType,@WelfareCardToBePaidAmount,@FoodAidAmount,@FoodAidReceivableAmount)", documents);
                _syncResult.Message?.AppendLine(documents.Count + " adet Document Shift Kaydı Localde Oluşturuldu.");
                SyncLogManager.Info(documents.Count + " adet Document Shift Kaydı Localde Oluşturuldu.");
            }
        }


        /// <summary>
        /// Writes each shift's DocumentShiftPaymentList with one Execute per shift, and each
        /// Execute inserts once per payment row. The DocumentShiftId value comes from each payment
        /// row itself, not from the shift object.
        /// </summary>
        private void InsertDocumentShiftPayment(List<DocumentShift> documentShifts)
        {
            SyncLogManager.Info("Document Shift Payment Kaydı Localde Oluşturuluyor");
            _syncResult.Message?.AppendLine("Document Shift Payment Kaydı Localde Oluşturuluyor");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One connection serves all shifts of the page. An exception on any shift leaves
                // ForEach at once, so payments for the shifts after it are not written.
                documentShifts.ForEach(shift =>
                {
                    connection.Execute(@"INSERT INTO dbo.DocumentShiftPayment ( Id, DocumentShiftId, Amount, CreatedByUserId, ModifiedByUserId, CreatedCompanyId, ModifiedCompanyId, CreatedOn, ModifiedOn, StateCodeId, StatusCodeId,
                                                            Direction, IsCancel, PaymentTypeId, ErpGroupCode, SourceRecordId, SourceRecordDetailId, ServiceType)
                                                            VALUES (@Id, @DocumentShiftId, @Amount, @CreatedByUserId, @ModifiedByUserId, @CreatedCompanyId, @ModifiedCompanyId, @CreatedOn, @ModifiedOn, @StateCodeId, @StatusCodeId,
                                                            @Direction, @IsCancel, @PaymentTypeId, @ErpGroupCode, @SourceRecordId, @SourceRecordDetailId, @ServiceType)", shift.DocumentShiftPaymentList);
                });
                _syncResult.Message?.AppendLine("Document Shift Payment Localde Oluşturuldu.");
                SyncLogManager.Info("Document Shift Payment Kaydı Localde Oluşturuldu.");
            }
        }
    }
}
