/*
 * Sends each locally stored check, with its line items, their discounts and its payments, to the
 * server. Once the server accepts a check, its header, line and discount rows are removed locally.
 * Syncronize sets the group and service type on the shared syncResult and calls
 * InternalPostDocument, which works through the DocumentCheck table on one connection, always
 * taking the lowest DocumentNumber left. A rejected post throws before any delete. Syncronize then
 * records the error in syncResult and the log and returns the result instead of rethrowing.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// Чеки
    /// </summary>
    public class DocumentCheckService : BaseDocumentSyncService<DocumentCheck>
    {
        #region Ctor

        public DocumentCheckService(string token)
            : base(token)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Синхронизация
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            // Catches the exception thrown for a rejected post or any database or network error,
            // so the caller always gets syncResult back; the failed check is still in the table
            // and is tried first next time.
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "check";

                InternalPostDocument();

                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Exception: " + ExceptionHelper.GetErrorMessage(ex));

                SyncLogManager.Error("Exception: " + ExceptionHelper.GetErrorMessage(ex));

                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                try
                {
                    bool isFind;

                    do
                    {
                        // Only one header is read per pass, and the next is fetched after this
                        // one's rows are deleted, so checks go out in DocumentNumber order and the
                        // loop stops when none remain.
                        var document = connection.Query<DocumentCheck>("SELECT TOP 1 * FROM DocumentCheck ORDER BY DocumentNumber")
                            .FirstOrDefault();

                        isFind = document != null;

                        if (document != null)
                        {
                            var httpClient = HttpConnectionHelper.GetHttpClient();
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                            SyncLogManager.Info($"{document.DocumentNumber}");
                            syncResult.Message?.AppendLine($"{document.DocumentNumber}");

                            // Child rows are read with NOLOCK, so these reads do not wait on locks
                            // held by other writers and can see rows that are not yet committed.
                            document.DocumentCheckLineItemList = connection.Query<DocumentCheckLineItem>("SELECT * FROM DocumentCheckLineItem WITH(NOLOCK) WHERE DocumentCheckLineItem.DocumentCheckGuid = @DocumentCheckGuid", new
                            {
                                DocumentCheckGuid = document.DocumentCheckGuid
                            }).ToList();

                            // Issues one extra query per line item. For example, a check with 3
                            // lines costs 1 header read, 1 line read, 3 discount reads and 1
                            // payment read before posting. A line with no discount row gets null,
                            // and if several exist only the first returned is kept.
                            document.DocumentCheckLineItemList.ForEach(x =>
                            {
                                x.Discount = connection.QueryFirstOrDefault<DocumentCheckLineItemDiscount>(@"
                                SELECT * FROM DocumentCheckLineItemDiscount WITH(NOLOCK) 
                                WHERE DocumentCheckLineItemDiscount.DocumentCheckLineItemGuid = @DocumentCheckLineItemGuid ", new
                                {
                                    DocumentCheckLineItemGuid = x.DocumentCheckLineItemGuid
                                });
                            });

                            document.DocumentCheckPaymentList = connection.Query<DocumentCheckPayment>("SELECT * FROM DocumentCheckPayment WITH(NOLOCK) WHERE DocumentCheckPayment.DocumentCheckGuid = @DocumentCheckGuid", new
                            {
                                DocumentCheckGuid = document.DocumentCheckGuid
                            }).ToList();

                            SyncLogManager.Info($"Отправка чека:{document.DocumentNumber}");
                            syncResult.Message?.AppendLine($"Отправка чека:{document.DocumentNumber}");

                            // The whole check with its child lists is serialized as JSON in one
                            // request, and .Result blocks until the server answers.
                            var responseMessage = httpClient.PostAsJsonAsync("api/pos-delete-document-check", document).Result;
                            var content = responseMessage.Content.ReadAsStringAsync();

                            if (!responseMessage.IsSuccessStatusCode)
                            {
                                // For 400 and 500 the response body goes into the message and log;
                                // other failure statuses are recorded by code only.
                                if (responseMessage.StatusCode == HttpStatusCode.BadRequest ||
                                    responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                                {
                                    syncResult.IsSuccess = false;

                                    syncResult.Message?.AppendLine("Ошибка: " + $"{responseMessage.StatusCode}"
                                                                              + " :: " + content.Result);

                                    SyncLogManager.Error("Ошибка: " + $"{responseMessage.StatusCode}" + " :: " + content.Result);
                                }
                                else
                                {
                                    syncResult.IsSuccess = false;

                                    syncResult.Message?.AppendLine("Ошибка: " + $"{responseMessage.StatusCode}");

                                    SyncLogManager.Error("Ошибка: " + $"{responseMessage.StatusCode}");
                                }

                                // Throwing before the DELETE batch keeps every row of this check
                                // in place for the next run.
                                throw new Exception(content.Result);
                            }

                            // Runs as one batch: discounts are removed first through a subquery on
                            // this check's line items, then the lines, then the header, so the
                            // subquery still finds the lines when it runs.
                            const string POS_PostDocumentCheckSQL = @"
                            DELETE FROM DocumentCheckLineItemDiscount 
                            WHERE DocumentCheckLineItemDiscount.DocumentCheckLineItemGuid IN (
                                SELECT DocumentCheckLineItem.DocumentCheckLineItemGuid
                                FROM DocumentCheckLineItem
                                WHERE DocumentCheckLineItem.DocumentCheckGuid=@DocumentCheckGuid);

                            DELETE FROM DocumentCheckLineItem 
                            WHERE DocumentCheckLineItem.DocumentCheckGuid=@DocumentCheckGuid;

                            DELETE FROM DocumentCheck 
                            WHERE DocumentCheck.DocumentCheckGuid=@DocumentCheckGuid;
                            ";

                            // Dapper takes the parameter value from the document itself, matching
                            // @DocumentCheckGuid to its DocumentCheckGuid property.
                            connection.Execute(POS_PostDocumentCheckSQL, document);

                            document.DocumentCheckLineItemList.ForEach(x =>
                            {
                                connection.Execute(@"
                                DELETE FROM DocumentCheckLineItemDiscount 
                                WHERE DocumentCheckLineItemDiscount.DocumentCheckLineItemGuid=@DocumentCheckLineItemGuid", new
                                {
                                    DocumentCheckLineItemGuid = x.DocumentCheckLineItemGuid
                                });
                            });

                            syncResult.Message?.AppendLine($"Delete Success:{document.DocumentNumber}");

                            SyncLogManager.Info($"Delete Success:{document.DocumentNumber}");
                        }
                    }
                    while (isFind);

                    return syncResult;
                }
                finally
                {
                    connection?.Dispose();
                }
            }
        }

        #endregion
    }
}
