/*
 * Keeps the local DocumentInboundDeliveryLineItemProductLabel table in step with the server in two
 * phases. Syncronize first calls InternalGet, which repeatedly asks the server for rows past the
 * highest local SyncTick and inserts those whose GUID is not yet stored, until the server returns
 * an empty list. It then calls PosProductLabels, which sends every row in the table in one
 * request, deletes each sent row, and repeats until the table is empty. Both phases use the same
 * table, so rows pulled in the first phase are among those posted and deleted in the second.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    public class DocumentInboundDeliveryLineItemProductLabelService : BaseSyncService<Pill.POS.Sync.Logics.Model.Documents.DocumentInboundDeliveryLineItemProductLabel>
    {
        #region Ctor

        public DocumentInboundDeliveryLineItemProductLabelService(string token)
            : base(token)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Синхронизация
        /// </summary>
        public override Pill.POS.Sync.Logics.Managers.Models.SyncResult Syncronize(Pill.POS.Sync.Logics.Managers.Models.SyncGroup syncGroup)
        {
            // The pull runs to completion before anything is sent. An exception from either phase
            // skips the rest and is written to syncResult and the log, then returned as a failed
            // result instead of rethrown.
            try
            {
                //Получить с сервера
                InternalGet();

                PosProductLabels();
                
                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Exception: " + Pill.POS.Sync.Logics.Helpers.ExceptionHelper.GetErrorMessage(ex));

                Pill.POS.Sync.Logics.Managers.SyncLogManager.Error("Exception: " + Pill.POS.Sync.Logics.Helpers.ExceptionHelper.GetErrorMessage(ex));

                return syncResult;
            }
        }

        /// <summary>
        /// Получить данные с сервера
        /// </summary>
        protected override Pill.POS.Sync.Logics.Managers.Models.SyncResult InternalGet()
        {
            bool isFind;

            do
            {
                // Recomputed on each pass, so every request starts from whatever the previous pass
                // stored; an empty table gives 0.
                var maxRowVersion = GetMaxRowVersion();

                var responseMessage = GetRequestToApi($"api/pos-get-range-labels/{maxRowVersion}/100");

                if (!responseMessage.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"Сервер вернул с ошибкой {responseMessage.StatusCode}" + " :: " + responseMessage.Content.ReadAsStringAsync().Result);

                    // A failing status aborts the whole pull, but batches inserted in earlier
                    // passes stay in the table.
                    throw new Exception($"Сервер вернул с ошибкой {responseMessage.StatusCode}" + " :: " + responseMessage.Content.ReadAsStringAsync().Result);
                }

                var productLabels = JsonConvert.DeserializeObject<List<Model.Documents.DocumentInboundDeliveryLineItemProductLabel>>(responseMessage.Content.ReadAsStringAsync().Result);

                // An empty list from the server is the only normal exit from the loop.
                isFind = productLabels.Count > 0;

                SyncLogManager.Info($"Синхронизировано с {maxRowVersion}, получено записей {productLabels.Count}");
                syncResult.Message?.AppendLine($"Синхронизировано с {maxRowVersion}, получено записей {productLabels.Count}");

                if (productLabels.Count > 0)
                {
                    InternalInsertOrUpdateProductLabels(productLabels);
                }
            }
            while (isFind);

            return syncResult;
        }

        /// <summary>
        /// Получить версию для синхронизации
        /// </summary>
        protected override long GetMaxRowVersion()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // COALESCE turns the NULL that MAX returns on an empty table into 0, so the query
                // always yields a number.
                return connection.QueryFirstOrDefault<long>($"SELECT COALESCE(MAX(DocumentInboundDeliveryLineItemProductLabel.SyncTick),CAST(0 as BIGINT)) FROM DocumentInboundDeliveryLineItemProductLabel WITH(NOLOCK)");
            }
        }

        /// <summary>
        /// Вставка новых МПКТ
        /// </summary>
        /// <param name="productLabels"></param>
        private void InternalInsertOrUpdateProductLabels(List<Model.Documents.DocumentInboundDeliveryLineItemProductLabel> productLabels)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Insert-only: the NOT EXISTS guard skips a row whose GUID is already stored and
                // leaves the stored row unchanged.
                const string ProductLabelInsertSQL = @"
                INSERT INTO [dbo].[DocumentInboundDeliveryLineItemProductLabel]
                   ([DocumentInboundDeliveryLineItemProductLabelGuid]
                   ,[DocumentInboundDeliveryLineItemGuid]
                   ,[SerialNumber]
                   ,[ActCheckedState]
                   ,[ProductCode])

                SELECT @DocumentInboundDeliveryLineItemProductLabelGuid
                      ,@DocumentInboundDeliveryLineItemGuid
                      ,@SerialNumber
                      ,@ActCheckedState
                      ,@ProductCode
                WHERE NOT EXISTS(SELECT DocumentInboundDeliveryLineItemProductLabel.DocumentInboundDeliveryLineItemProductLabelGuid 
                                 FROM DocumentInboundDeliveryLineItemProductLabel 
                                 WHERE DocumentInboundDeliveryLineItemProductLabel.DocumentInboundDeliveryLineItemProductLabelGuid = @DocumentInboundDeliveryLineItemProductLabelGuid);
                ";

                // Given a list, Dapper runs the statement once per element. A GUID repeated within
                // one batch is therefore inserted once and then skipped by the guard.
                connection.Execute(ProductLabelInsertSQL, productLabels);
            }
        }

        private void PosProductLabels()
        {
            var httpClient = HttpConnectionHelper.GetHttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

            using (var connection = new SqlConnection(Pill.POS.Sync.Logics.Managers.DatabaseConnectionManager.GetConnectionString()))
            {
                while (true)
                {
                    // There is no TOP clause, so each pass reads every row currently in the table,
                    // ordered by SyncTick, and sends them all in one request.
                    var labels = connection.Query<Model.Documents.DocumentInboundDeliveryLineItemProductLabel>(@"
                    SELECT [DocumentInboundDeliveryLineItemProductLabelGuid]
                      ,[DocumentInboundDeliveryLineItemGuid]
                      ,[SerialNumber]
                      ,[ActCheckedState]
                      ,[ProductCode]
                    FROM DocumentInboundDeliveryLineItemProductLabel
                    ORDER BY SyncTick").ToList();

                    if (labels == null)
                        break;

                    // An empty table ends the method; this is the normal exit.
                    if (labels.Count == 0)
                        return;

                    syncResult.Message?.AppendLine($"Отправка данных на сервер, pos-products-label-check кол-во: {labels.Count}");

                    var responseMessage = httpClient.PostAsJsonAsync<List<Model.Documents.DocumentInboundDeliveryLineItemProductLabel>>("api/employee/pos-products-label-check", labels).Result;

                    if (!responseMessage.IsSuccessStatusCode)
                    {
                        // On failure the response body is read as a SyncResult, and its Message
                        // goes into the exception that Syncronize records; nothing is deleted in
                        // that case.
                        var err = JsonConvert.DeserializeObject<Pill.POS.Sync.Logics.Managers.Models.SyncResult>(responseMessage.Content.ReadAsStringAsync().Result);

                        throw new Exception("Ошибка сервера: " + err.Message?.ToString());
                    }

                    // Each sent row is deleted by its GUID, one statement per row, before the loop
                    // re-reads the table; rows added in the meantime are sent on the next pass.
                    foreach (var label in labels)
                    {
                        // Удаление по ключу
                        connection.Execute(@"DELETE FROM DocumentInboundDeliveryLineItemProductLabel WHERE 
                                              DocumentInboundDeliveryLineItemProductLabelGuid = @DocumentInboundDeliveryLineItemProductLabelGuid", new
                        {
                            DocumentInboundDeliveryLineItemProductLabelGuid = label.DocumentInboundDeliveryLineItemProductLabelGuid
                        });
                    }
                }
            }
        }

        #endregion
    }
}
