/*
 * Uploads unsent stock-taking documents, each with all its line items, to the server's
 * signout/stock-taking endpoint, one document per pass. The loop runs until no row with
 * IsSendedToServer = 0 remains or a post fails. On success, UpdateDocumentIfSuccess flags the row
 * using its own connection. A 400 response is read as the server's copy of the document.
 * CheckDocumentWithApi compares that copy field by field and, when the server marks it signed and
 * every field matches, writes the local row through UpdateDocument. After that the failure path
 * still runs and throws. Syncronize turns any exception into a failed syncResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    public class DocumentStockTakingService : BaseDocumentSyncService<DocumentStockTaking>
    {
        public DocumentStockTakingService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "DocumentStockTakingPost";
                // The loop's return value is passed back directly; it is the same shared
                // syncResult object.
                return InternalPostDocument();
            }
            catch (Exception e)
            {
                // This also catches the exception thrown after a 400 response, even when
                // CheckDocumentWithApi has already updated the row.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Ошибка при выгрузке документа инвентаризаций: " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Ошибка при выгрузке документа инвентаризаций: " + ExceptionHelper.GetErrorMessage(e));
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
                    // There is no ORDER BY, so any unsent row may come first.
                    var document =
                        connection.Query<DocumentStockTaking>(
                                "SELECT TOP 1 * FROM [DocumentStockTaking] WHERE [IsSendedToServer] = 0")
                            .FirstOrDefault();

                    isDocument = document != null;

                    if (isDocument)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();

                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Token", Token);

                        // Every line item is attached, newest Timestamp first.
                        document.DocumentStockTakingLineItemList = connection
                            .Query<DocumentStockTakingLineItem>(
                                "SELECT * FROM [DocumentStockTakingLineItem] WHERE [DocumentStockTakingGuid]=@DocumentStockTakingGuid ORDER BY Timestamp DESC",
                                new { document.DocumentStockTakingGuid }).ToList();

                        SyncLogManager.Info($"Выгружается документ инвентаризаций №{document.DocumentNumber}");
                        syncResult.Message?.AppendLine($"Выгружается документ инвентаризаций №{document.DocumentNumber}");

                        var response = httpClient.PostAsJsonAsync("signout/stock-taking", document).Result;

                        var content = response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            // A 400 body is expected to hold the server's version of the document;
                            // other failure codes skip this check. In every case the code below
                            // marks the run failed and throws, so the loop stops at this document.
                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                CheckDocumentWithApi(content.Result, document);
                            }

                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode));
                            SyncLogManager.Error("Ошибка при выгрузке данных. Код ошибки: " + string.Format("{0}", response.StatusCode));
                            throw new Exception(content.Result);
                        }

                        // This is reached only on a success status. Without the flag update the
                        // next pass would select the same document again.
                        UpdateDocumentIfSuccess(document);

                        syncResult.Message?.AppendLine($"Выгружен документ инвентаризаций №{document.DocumentNumber}");
                        SyncLogManager.Info($"Выгружен документ инвентаризаций №{document.DocumentNumber}");
                    }
                } while (isDocument);
            }

            return syncResult;
        }

        /// <summary>
        /// Builds one equality result per field, eleven in all, and calls UpdateDocument only when
        /// the server copy has IsSigned true and none of the results is false. Example: a server
        /// copy that is signed but differs only in TotalCostFact leaves the local row untouched.
        /// </summary>
        private void CheckDocumentWithApi(string responseContent, DocumentStockTaking document)
        {
            var compareList = new List<bool>();

            var docFromApi = JsonConvert.DeserializeObject<DocumentStockTaking>(responseContent);

            // Any value other than true skips the comparison, and the method then does nothing.
            if (docFromApi.IsSigned == true)
            {
                compareList.AddRange(new[]
                {
                    document.DocumentStockTakingGuid == docFromApi.DocumentStockTakingGuid,
                    document.ShopSapCode == docFromApi.ShopSapCode,
                    document.DocumentDate == docFromApi.DocumentDate,
                    document.DocumentNumber == docFromApi.DocumentNumber,
                    document.PosStoreGuid == docFromApi.PosStoreGuid,
                    document.CashierName == docFromApi.CashierName,
                    document.ItemsCount == docFromApi.ItemsCount,
                    document.TotalSalesStock == docFromApi.TotalSalesStock,
                    document.TotalSalesFact == docFromApi.TotalSalesFact,
                    document.TotalCostStock == docFromApi.TotalCostStock,
                    document.TotalCostFact == docFromApi.TotalCostFact,
                });

                // Any(s => !s) is true when at least one field differs, so its negation means
                // every field matched.
                if (!compareList.Any(s => !s))
                {
                    UpdateDocument(document);
                }
            }
        }

        /// <summary>
        /// Opens its own connection and writes every listed column, IsSendedToServer included, from
        /// the properties of the document passed in, matching the row by DocumentStockTakingGuid.
        /// </summary>
        private void UpdateDocument(DocumentStockTaking document)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(
                    "Update DocumentStockTaking " +
                    "SET IsSendedToServer = @IsSendedToServer, " +
                    "IsConfirmed = @IsConfirmed, " +
                    "IsSigned = @IsSigned, " +
                    "DocumentServerNumber = @DocumentServerNumber, " +
                    "DocumentServerDateTime = @DocumentServerDateTime, " +
                    "DocumentSign = @DocumentSign, " +
                    "DocumentServerUrl = @DocumentServerUrl " +
                    "WHERE DocumentStockTakingGuid = @DocumentStockTakingGuid;",
                    document);
            }
        }

        /// <summary>
        /// Flags the document as sent on a connection separate from the loop's, then records the
        /// uploaded message in syncResult and in the log.
        /// </summary>
        protected override void UpdateDocumentIfSuccess(DocumentStockTaking document)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(
                    "Update DocumentStockTaking " +
                    "SET IsSendedToServer = 'true' " +
                    "WHERE DocumentStockTakingGuid = @DocumentStockTakingGuid;",
                    document);
            }
            syncResult.Message?.AppendLine($"Выгружен документ инвентаризаций №{document.DocumentNumber}");
            SyncLogManager.Info($"Выгружен документ инвентаризаций №{document.DocumentNumber}");
        }

        /// <summary>
        /// Returns the shared result without doing any other work.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            return syncResult;
        }

        /// <summary>
        /// Calls the GetDocumentStockTakingMaxTimestamp stored procedure.
        /// QueryFirstOrDefault&lt;long&gt; yields 0 when the procedure returns no row.
        /// </summary>
        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.QueryFirstOrDefault<long>("[GetDocumentStockTakingMaxTimestamp]", null, null, null, CommandType.StoredProcedure);
        }

        protected override void InsertOrUpdateObjects(IEnumerable<DocumentStockTaking> objects)
        {
        }

        protected override void InternalInsertOrUpdateDocumentHeader(DocumentStockTaking document)
        {
        }
    }
}
