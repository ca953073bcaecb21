/*
 * Drains the local DocumentCheckOFD table one row at a time, posting each row to the server and
 * deleting it locally only after the server accepts it. Syncronize labels the shared syncResult
 * and calls InternalPostDocument. InternalPostDocument uses one SQL connection to read the row
 * with the lowest ReceiptSeq, post it, remove it by GUID, and repeat. Any failure becomes an
 * exception, which Syncronize catches, records in syncResult and the log, and returns as a result
 * instead of rethrowing.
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
    public class DocumentCheckOFDService : BaseDocumentSyncService<DocumentCheckOFD>
    {
        #region Ctor

        public DocumentCheckOFDService(string token)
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
            // Catches the exception raised for a rejected post as well as database or network
            // errors, so the caller always gets syncResult back; rows not yet deleted stay in the
            // table.
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "rr-sync-postitemotion";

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
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool isFind;

                do
                {
                    // The TOP 1 read is repeated on every pass instead of loading all rows up
                    // front, so rows go out in ReceiptSeq order and the next one is read only
                    // after the previous row is gone.
                    var document = connection.Query<DocumentCheckOFD>("SELECT TOP 1 * FROM DocumentCheckOFD ORDER BY ReceiptSeq")
                        .FirstOrDefault();

                    // An empty table is the normal way out of the loop; a failed post leaves by
                    // exception.
                    isFind = document != null;

                    if (document != null)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                        SyncLogManager.Info($"{document.ReceiptSeq}");
                        syncResult.Message?.AppendLine($"{document.ReceiptSeq}");

                        // Blocks on the task with .Result, so each row is answered before the next
                        // row is read.
                        var responseMessage = httpClient.PostAsJsonAsync("api/pos-delete-check-OFD", document).Result;
                        var content = responseMessage.Content.ReadAsStringAsync();

                        if (!responseMessage.IsSuccessStatusCode)
                        {
                            // For 400 and 500 the response body is added to the message and log;
                            // any other failure status is recorded by its code alone.
                            if (responseMessage.StatusCode == HttpStatusCode.BadRequest ||
                                responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine("Error: " + $"{responseMessage.StatusCode}"
                                         + " :: " + content.Result);
                                SyncLogManager.Error("Error: " + $"{responseMessage.StatusCode}"
                                         + " :: " + content.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine("Error: " + $"{responseMessage.StatusCode}");
                                SyncLogManager.Error("Error: " + $"{responseMessage.StatusCode}");
                            }

                            // Throwing here skips the DELETE, so the rejected row stays first in
                            // ReceiptSeq order and is the first one sent on the next run.
                            throw new Exception(content.Result);
                        }

                        const string POS_PostDocumentCheckSQL = @"
                        DELETE FROM DocumentCheckOFD 
                        WHERE DocumentCheckOFD.DocumentCheckOFDGUID=@DocumentCheckOFDGUID
                        ";

                        // Deletes by GUID, so only the row the server just accepted is removed.
                        connection.Execute(POS_PostDocumentCheckSQL, new
                        {
                            DocumentCheckOFDGUID = document.DocumentCheckOFDGUID
                        });

                        syncResult.Message?.AppendLine($"Delete Success:{document.ReceiptSeq}");
                        SyncLogManager.Info($"Delete Success:{document.ReceiptSeq}");
                    }
                }
                while (isFind);

                return syncResult;
            }
        }

        #endregion
    }
}
