/*
 * Uploads unsent shift documents from the local SQL Server database to the server's signout
 * endpoint, one shift per pass. For each shift, InternalPostDocument selects an unsent row and
 * attaches its payment rows. It then posts the whole object as JSON with the token header and
 * flags the row as sent once the server answers with a success status. The loop repeats until no
 * unsent shift remains. A non-success status throws, which stops the loop at that shift, and
 * Syncronize records the failure in the shared syncResult.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    public class DocumentShiftService : BaseDocumentSyncService<DocumentShift>
    {
        public DocumentShiftService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
				syncResult.ServiceType = "DocumentShiftPost";
                InternalPostDocument();
                return syncResult;
            }
            catch (Exception e)
            {
                // A failure stops the run at the failing shift. Shifts already flagged in earlier
                // passes stay flagged, and the rest wait for the next call.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Ошибка при выгрузке смены: " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Ошибка при выгрузке смены: " + ExceptionHelper.GetErrorMessage(e));
                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool isDocument;

                do
                {
                    // There is no ORDER BY, so SQL Server decides which unsent shift comes first.
                    var document =
                        connection.Query<DocumentShift>("SELECT TOP 1 * FROM [DocumentShift] WHERE [IsSendedToServer] = 0")
                            .FirstOrDefault();

                    isDocument = document != null;

                    if (isDocument)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();

                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Token", Token);
                        // Only the 200 payments with the newest Timestamp are attached, so a shift
                        // with more payments is posted without the older ones.
                        document.DocumentShiftPaymentList = connection
                            .Query<DocumentShiftPayment>(
                                "SELECT TOP 200 * FROM [DocumentShiftPayment] WHERE [DocumentShiftGuid]=@DocumentShiftGuid ORDER BY Timestamp DESC",
                                new { document.DocumentShiftGuid }).ToList();

                        SyncLogManager.Info($"Выгружается смена №{document.DocumentNumber}");
                        syncResult.Message?.AppendLine($"Выгружается смена №{document.DocumentNumber}");

                        // .Result blocks the calling thread until the post completes. The whole
                        // document, payment list included, is serialized as the JSON body.
                        var response = httpClient.PostAsJsonAsync("signout", document).Result;
                        var content = response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            // Only 400 and 500 responses have their body copied into the message
                            // and the log; other failures record just the status code. Every
                            // failure still throws with the body as the exception text.
                            if (response.StatusCode == HttpStatusCode.BadRequest ||
                                response.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine("Ошибка при выгрузке данных. Код ошибки: " +
                                                               string.Format("{0}", response.StatusCode) +
                                                               ". Описание: " + content.Result);
                                SyncLogManager.Error("Ошибка при выгрузке данных. Код ошибки: " +
                                                     string.Format("{0}", response.StatusCode) + ". Описание: " +
                                                     content.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine("Ошибка при выгрузке данных. Код ошибки: " +
                                                               string.Format("{0}", response.StatusCode));
                                SyncLogManager.Error("Ошибка при выгрузке данных. Код ошибки: " +
                                                     string.Format("{0}", response.StatusCode));
                            }

                            throw new Exception(content.Result);
                        }

                        // The document itself is the parameter object and supplies
                        // @DocumentShiftGuid. The flag is set only after a success status;
                        // otherwise the next pass would pick the same shift again.
                        connection.Execute("UPDATE [DocumentShift] SET [IsSendedToServer]='true' WHERE DocumentShiftGuid=@DocumentShiftGuid",
                            document);
						
						syncResult.Message?.AppendLine($"Выгружен документ смены №{document.DocumentNumber}");
                        SyncLogManager.Info($"Выгружен документ смены №{document.DocumentNumber}");
                    }
                } while (isDocument);
            }

            return syncResult;
        }
    }
}
