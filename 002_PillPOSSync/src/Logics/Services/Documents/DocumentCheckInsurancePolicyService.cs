/*
 * Pushes locally stored insurance policy numbers to the sync API, one row at a time. Syncronize
 * records the group and service type on the inherited syncResult and then calls
 * InternalPostDocument. That method repeatedly reads the oldest unsent, non-error row from
 * POS_InsurancePolicyNumber, posts it using the bearer Token, and marks it sent. Any failure,
 * including a non-success HTTP response, surfaces as an exception; Syncronize catches it, logs it
 * and returns the result with IsSuccess set to false.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    public class DocumentCheckInsurancePolicyService : BaseDocumentSyncService<DocumentCheckInsurancePolicy>
    {
        public DocumentCheckInsurancePolicyService(string token) : base(token)
        {
        }

        /// <summary>
        /// Returns the same syncResult whether or not posting succeeded, so callers must check
        /// IsSuccess and Message rather than wait for an exception.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "InsurancePolicyNumber";

                InternalPostDocument();

                return syncResult;
            }
            catch (Exception ex)
            {
                // A throw from InternalPostDocument stops the loop at the failing row, so rows
                // after it in CreatedDate order wait for a later run.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasDocument;
                do
                {
                    // TOP 1 with ORDER BY CreatedDate sends rows oldest first, and the loop ends
                    // when this returns no row. A row whose post fails is not flagged IsError
                    // here, so it stays first in line on the next run.
                    var query = $@"SELECT TOP 1 * FROM POS_InsurancePolicyNumber WITH (NOLOCK) WHERE IsSent = 0 AND (ISNULL(IsError, 0) = 0) ORDER BY CreatedDate ASC";
                    var objDocument = connection.Query<DocumentCheckInsurancePolicy>(query, commandType: CommandType.Text).FirstOrDefault();
                    hasDocument = (objDocument != null);
                    if (hasDocument)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        // Token comes from the constructor and is set on each iteration on
                        // whatever client the helper returns.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", Token);
                        SyncLogManager.Info($"API'ye InsurancePolicyNumber Sipariş Post ediliyor. Fiş No: {objDocument.InsurancePolicyNumber}");
                        syncResult.Message?.AppendLine($"API'ye InsurancePolicyNumber Sipariş Post ediliyor. Fiş No: {objDocument.InsurancePolicyNumber}");

                        var apiResult = httpClient.PostAsJsonAsync("api/sync/POS_InsurancePolicyNumber", objDocument).Result;

                        // The body is read as a task, and each .Result below blocks until that
                        // read completes.
                        var detailStr = apiResult.Content.ReadAsStringAsync();

                        if (apiResult.IsSuccessStatusCode == false)
                        {
                            // Only 400 and 500 responses put the body into the logged message;
                            // other failure codes log just the status. The exception thrown below
                            // carries the body in every case.
                            if (apiResult.StatusCode == HttpStatusCode.BadRequest || apiResult.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)} , Detail: {detailStr.Result}");
                                SyncLogManager.Error($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)} , Detail: {detailStr.Result}");
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)}");
                                SyncLogManager.Error($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)}");
                            }

                            throw new Exception(detailStr.Result);
                        }

                        // Marking by InsurancePolicyNumber flags every unsent row with that
                        // number, so duplicates of a number are sent once. Without this update the
                        // next query would return the same row again, and the loop would keep
                        // posting it.
                        connection.Execute("UPDATE POS_InsurancePolicyNumber SET IsSent = 1, IsError = 0 WHERE InsurancePolicyNumber = @InsurancePolicyNumber", objDocument);
                        syncResult.Message?.AppendLine($"InsurancePolicyNumber: {objDocument.InsurancePolicyNumber} gönderildi.");
                        SyncLogManager.Info($"InsurancePolicyNumber: {objDocument.InsurancePolicyNumber} gönderildi.");

                    }
                } while (hasDocument == true);

                return syncResult;
            }
        }
    }
}
