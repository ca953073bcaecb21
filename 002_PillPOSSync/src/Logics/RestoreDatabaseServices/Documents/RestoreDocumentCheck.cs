/*
 * Downloads check documents from the API in batches and writes them to the local database. Restore
 * sets the service type, then runs GetAndInsertObjects, and turns any exception into a failed
 * SyncResult with a logged message. Each pass reads the current maximum from the local table and
 * requests documents for that value. It then normalizes empty end times and inserts the checks,
 * line item discounts, line items and payments, in that order. The loop repeats until the API
 * returns an empty list, and each step appends progress text to the shared _syncResult.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    /// <summary>
    /// Пробив чека
    /// </summary>
    public class RestoreDocumentCheck : BaseRestoreService<DocumentCheck>, IRestoreService
    {
        /// <summary>
        /// Загрузка данных Пробив чека
        /// </summary>
        /// <param name="token">Токкен для авторизации</param>
        public RestoreDocumentCheck(string token) : base(token) { }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <returns></returns>
        public SyncResult Restore()
        {
            // Any exception from fetching or inserting lands in the catch below, including the one
            // thrown for a non-success HTTP status. Callers therefore get a SyncResult back
            // instead of an exception.
            try
            {
                _syncResult.ServiceType = LanguageHelper.GetDictionaryTranslate(353644);

                return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                // Message is accessed with ?., so a result without a message builder still records
                // the failure flag and the log entry.
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine(LanguageHelper.GetDictionaryTranslate(353688) + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error(LanguageHelper.GetDictionaryTranslate(353688) + ExceptionHelper.GetErrorMessage(e));
                return _syncResult;
            }
        }

        /// <summary>
        /// Получение и вставка данных
        /// </summary>
        /// <returns></returns>
        public override SyncResult GetAndInsertObjects()
        {
            // isFound is assigned on every pass, so the loop always makes at least one API call,
            // even when the table is empty.
            bool isFound;
            do
            {
                // The maximum is re-read each pass, so rows inserted in the previous pass move the
                // requested value forward. For example, a first request uses 500; if the inserted
                // batch raises the stored maximum to 620, the next request uses 620.
                var max = GetMaxValue();

                var responseData = GetObjectsFromApi($"Asu/Rksv/get-document-checks/{max}");
                // On a failed status the text is added to the result and then thrown. Restore's
                // catch then adds its own line, and the loop ends with nothing more inserted.
                if (!responseData.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine(string.Format(LanguageHelper.GetDictionaryTranslate(353922), responseData.StatusCode) + "; " + responseData.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format(LanguageHelper.GetDictionaryTranslate(353922), responseData.StatusCode) + "; " + responseData.Content.ReadAsStringAsync().Result);
                }

                var list = JsonConvert.DeserializeObject<List<DocumentCheck>>(responseData.Content.ReadAsStringAsync().Result);
                list.ForEach(check =>
                {
                    // An end time equal to DateTime.MinValue, such as 0001-01-01T00:00:00 in the
                    // JSON, is replaced with null before insertion.
                    if (check.EndTime.Equals(DateTime.MinValue)) check.EndTime = null;
                });

                // An empty batch ends the loop after logging; a non-empty batch is inserted and
                // another request follows.
                isFound = list.Count > 0;

                SyncLogManager.Info(string.Format(LanguageHelper.GetDictionaryTranslate(354010), max, list.Count));
                _syncResult.Message?.AppendLine(string.Format(LanguageHelper.GetDictionaryTranslate(354170), max, list.Count));
                if (list.Count > 0)
                {
                    // InsertCheckDiscount fills each line item's
                    // DocumentCheckLineItemDiscountGuid, which InsertLineItems then writes.
                    // Swapping these two calls would store line items before that value is set.
                    InsertDocument(list);
                    InsertCheckDiscount(list);
                    InsertLineItems(list);
                    InsertPayments(list);
                }
            } while (isFound);

            return _syncResult;
        }

        /// <summary>
        /// Получить максимальный ид в таблице
        /// </summary>
        /// <returns></returns>
        public override long GetMaxValue()
        {
            // Returns 0 when the query yields no row, because QueryFirstOrDefault<int> gives
            // default(int); the int is widened to long on return.
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var query = LanguageHelper.GetDictionaryTranslate(354290);
                return connection.QueryFirstOrDefault<int>(query);
            }
        }

        /// <summary>
        /// Вставка данных Пробив чека
        /// </summary>
        public void InsertDocument(List<DocumentCheck> objects)
        {
            SyncLogManager.Info(LanguageHelper.GetDictionaryTranslate(354500));
            _syncResult.Message?.AppendLine(LanguageHelper.GetDictionaryTranslate(354500));

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var query = LanguageHelper.GetDictionaryTranslate(354608);

                // Given a list, Dapper executes the statement once per check, mapping its
                // properties to the query parameters.
                connection.Execute(query, objects);
            }
        }

        private void InsertCheckDiscount(List<DocumentCheck> documentChecks)
        {
            SyncLogManager.Info(LanguageHelper.GetDictionaryTranslate(357986));
            _syncResult.Message?.AppendLine(LanguageHelper.GetDictionaryTranslate(357986));

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                documentChecks.ForEach(check =>
                {
                    check.DocumentCheckLineItemList?.ForEach(lineItem =>
                    {
                        if (lineItem.Discount != null)
                        {
                            // A discount without its own guid takes the line item's guid. For
                            // example, an empty discount guid on line item G is stored as G.
                            if (lineItem.Discount.DocumentCheckLineItemDiscountGuid == Guid.Empty)
                            {
                                lineItem.Discount.DocumentCheckLineItemDiscountGuid = lineItem.DocumentCheckLineItemGuid;
                            }

                            connection.Execute(LanguageHelper.GetDictionaryTranslate(472776), lineItem.Discount);

                            // Copies the discount guid, possibly just filled in, back onto the
                            // line item so the line item row carries it.
                            lineItem.DocumentCheckLineItemDiscountGuid = lineItem.Discount.DocumentCheckLineItemDiscountGuid;
                        }
                    });
                });
            }
        }

        private void InsertLineItems(List<DocumentCheck> documentChecks)
        {
            SyncLogManager.Info(LanguageHelper.GetDictionaryTranslate(358104));
            _syncResult.Message?.AppendLine(LanguageHelper.GetDictionaryTranslate(358104));

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                documentChecks.ForEach(check =>
                {
                    if (check.DocumentCheckLineItemList != null)
                    {
                        // Checks with a null line item list are skipped; for the rest, Dapper runs
                        // the statement once per line item.
                        connection.Execute(LanguageHelper.GetDictionaryTranslate(475412), check.DocumentCheckLineItemList);
                    }
                });
            }
        }

        private void InsertPayments(List<DocumentCheck> documentChecks)
        {
            SyncLogManager.Info(LanguageHelper.GetDictionaryTranslate(358214));
            _syncResult.Message?.AppendLine(LanguageHelper.GetDictionaryTranslate(358214));

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                documentChecks.ForEach(check =>
                {
                    if (check.DocumentCheckPaymentList != null)
                    {
                        // Payments follow the same pattern as line items: null lists are skipped
                        // and each payment gets its own execution.
                        connection.Execute(LanguageHelper.GetDictionaryTranslate(479142), check.DocumentCheckPaymentList);
                    }
                });
            }
        }
    }
}
