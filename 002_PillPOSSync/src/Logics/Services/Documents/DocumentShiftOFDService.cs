/*
 * Uploads unsent OFD shift records from the local SQL Server table to the server's signoutofd
 * endpoint, one row at a time. Syncronize tags the shared syncResult with the group and service
 * type, then runs InternalPostDocument. That method keeps doing three things until the query finds
 * nothing: select the first row with IsSendedToServer = 0, post it as JSON with the token header,
 * and flag it as sent. Any non-success response throws, which ends the loop; Syncronize turns that
 * exception into a failed result and appends the message.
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
    public class DocumentShiftOFDService : BaseDocumentSyncService<DocumentShiftOFD>
    {
        public DocumentShiftOFDService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
				syncResult.ServiceType = "DocumentShiftOFDPost";
                InternalPostDocument();
                return syncResult;
            }
            catch (Exception e)
            {
                // Exceptions from the upload loop land here, including the one thrown for a failed
                // HTTP response, so the method reports failure through syncResult instead of
                // rethrowing.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Ошибка при выгрузке документов ОФД: " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Ошибка при выгрузке документов ОФД: " + ExceptionHelper.GetErrorMessage(e));
                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
             using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) 
            {
            bool isDocument;
            // A do-while runs the query at least once. Each pass handles a single row, and the
            // loop ends when the SELECT returns nothing or a post fails.
            do
            {
                // CONVERT with style 120 into VARCHAR(16) turns ShiftOFDDateTime into text of the
                // form yyyy-mm-dd hh:mi, so the seconds are dropped before the row is serialized.
                var document = connection.Query<DocumentShiftOFD>("SELECT TOP 1 [DocumentShiftOFDGuid] ,[DocumentShiftGuid],[PosStoreGuid] ,[DocumentType],[IsSendedToServer],[ShiftOFDDocNumber],[ShiftOFDDocType],[ShiftOFDMagicNumber],[ShiftOFDReceiptNumber] ,CONVERT(VARCHAR(16),[ShiftOFDDateTime],120) AS [ShiftOFDDateTime],[ShiftOFDQR] ,[ShiftOFDOperatorName],[ShiftOFDOperatorID],[ShiftOFDSign],[Timestamp] ,[OfficeGuid] ,[ShopSapCode],[AppInstanceGuid]  FROM DocumentShiftOFD WHERE IsSendedToServer = 0").FirstOrDefault();
				
                isDocument = document != null;

                if (isDocument)
                {
                    var httpClient = HttpConnectionHelper.GetHttpClient();

                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Token", Token);

                   SyncLogManager.Info($"Выгружается смена ОФД №{document.Number}");
                    syncResult.Message?.AppendLine($"Выгружается смена ОФД №{document.Number}");
                    var response = httpClient.PostAsJsonAsync("signoutofd", document).Result;
                    // This is the unawaited read task. Its Result is only taken on the error path,
                    // where the body goes into the message and into the exception.
                    var content = response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.InternalServerError)
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode) + ". Описание: " + content.Result);
                            SyncLogManager.Error("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode) + ". Описание: " + content.Result);
                        }
                        else
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode));
                            SyncLogManager.Error("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode));
                        }

                        throw new Exception(content.Result);
                    }

                    // The row is flagged only after a success status; without this update the next
                    // pass would select the same row again.
                    connection.Execute("UPDATE [DocumentShiftOFD] SET [IsSendedToServer]='true' WHERE DocumentShiftOFDGuid=@DocumentShiftOFDGuid",
                        new { document.DocumentShiftOFDGuid });

					syncResult.Message?.AppendLine($"Выгружен документ ОФД номер №{document.Number}");
					SyncLogManager.Info($"Выгружен документ ОФД номер №{document.Number}");
                }
            } while (isDocument);
            }
            return syncResult;
        }
    }
}
