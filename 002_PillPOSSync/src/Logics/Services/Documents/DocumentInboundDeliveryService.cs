/*
 * Pulls inbound delivery documents from a remote HTTP API into a local SQL Server database, then
 * pushes locally selected documents back to the API. Syncronize runs the pull (InternalGet) first
 * and the push (InternalPostDocument) second. The pull asks for documents past the local maximum
 * row version and stores each one through InsertOrUpdateObjects, which upserts the header and line
 * items and then checks counts and totals. The push posts one document at a time and marks it as
 * posted on success; on a 400 reply it may mark it posted anyway if the server returns a matching
 * signed copy. Both phases share the inherited syncResult, which collects the success flag and
 * messages, and any thrown exception ends the whole run.
 */
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Model.Organization;
using Pill.POS.Sync.Logics.Services.Abstracts;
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

namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// Each database step opens its own SqlConnection from DatabaseConnectionManager, and no
    /// transaction spans the steps.
    /// </summary>
    public class DocumentInboundDeliveryService: BaseDocumentSyncService<DocumentInboundDelivery>
    {
        /// <summary>
        /// The token is kept by the base class and later sent as the Authorization header value
        /// when documents are posted.
        /// </summary>
        public DocumentInboundDeliveryService(string token) : base(token) { }
        /// <summary>
        /// Exceptions from either phase are caught here. They set IsSuccess to false, are appended
        /// and logged, and the same syncResult is returned instead of rethrown, so callers get a
        /// result either way.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;

                syncResult.ServiceType = MasterDataResource.DocumentInboundDelivery;

                InternalGet();
                // This runs only if InternalGet returned without throwing.
                InternalPostDocument();

                return syncResult;
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                // Message is null-conditional, so when it is null the error reaches only the log.
                syncResult.Message?.AppendLine(ErrorResource.SyncErrorTitle + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error(ErrorResource.SyncErrorTitle + ExceptionHelper.GetErrorMessage(e));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasData;

            // Each pass reads the maximum row version from the database again, so it picks up the
            // rows stored in the previous pass. For example, if the maximum is 1500 and the server
            // returns 20 documents, they are stored and the next request uses the new maximum. The
            // loop stops at the first empty batch.
            do
            {
                long maxRowVersion = GetMaxRowVersion();

                HttpResponseMessage responseMessage = GetDocumentsFromApi(string.Format(IntegrationResource.ODATA_DOCUMENT_INBOUND_DELIVERY, maxRowVersion));
                
                // A non-success status records the status code and response body, then throws,
                // which ends the pull and skips the push.
                if (!responseMessage.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode) + CharResource.NewRowCharacter + responseMessage.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode) + CharResource.NewRowCharacter + responseMessage.Content.ReadAsStringAsync().Result);
                }

                List<DocumentInboundDelivery> serverData = JsonConvert.DeserializeObject<List<DocumentInboundDelivery>>(responseMessage.Content.ReadAsStringAsync().Result);

                // An empty list is the only way this loop ends, apart from an exception.
                hasData = serverData.Count > 0;
                
                SyncLogManager.Info(string.Format(SystemResource.LogSyncCountRecordFromServer, maxRowVersion, serverData.Count));
                syncResult.Message?.AppendLine(string.Format(SystemResource.LogSyncCountRecordFromServer, maxRowVersion, serverData.Count));

                if (serverData.Count > 0)
                {
                    InsertOrUpdateObjects(serverData);
                }

            } while (hasData);
            
            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
              // The stored procedure's first value is read as a long. When it returns no row,
              // Dapper yields 0, so an empty table starts the pull from 0.
              return connection.QueryFirstOrDefault<long>(QueryResource.QueryProejectDocumentInboundDeliveryMaxRowVersion, commandType: CommandType.StoredProcedure);
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasData;
                do
                {
                    // Only the first row of the selection query is used, so each pass handles
                    // exactly one document.
                    var document = connection.Query<DocumentInboundDelivery>(QueryResource.QueryProjectDocumentInboundDeliveryByDocumentPosted).FirstOrDefault();

                    // The loop ends only when the selection query returns no row.
                    hasData = document != null;

                    if (hasData)
                    {
                        HttpClient httpClient = HttpConnectionHelper.GetHttpClient();
                        // A client is fetched for every document, and the bearer-style header is
                        // set on it before the post.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(IntegrationResource.AUTH_HEADER_SCHEME, Token);

                        // Line items are loaded by the document's guid and attached to it, so they
                        // are serialized into the posted JSON body.
                        document.DocumentInboundDeliveryLineItemList = connection.Query<DocumentInboundDeliveryLineItem>(QueryResource.QueryProjectDocumentInboundDeliveryLineItemsByDocumentGuid, new { DocumentGuid = document.DocumentInboundDeliveryGuid }).ToList();

                        SyncLogManager.Info(LogResource.PostStartDocumentToServer + document.DocumentNumber);
                        syncResult.Message?.AppendLine(LogResource.PostStartDocumentToServer + document.DocumentNumber);

                        // The document is serialized as JSON and the call blocks on .Result until
                        // the response arrives.
                        var responseMessage = httpClient.PostAsJsonAsync(IntegrationResource.ODATA_SAVE_DOCUMENT_INBOUND_DELIVERY, document).Result;

                        // This is a pending task, and its .Result is read only in the failure
                        // branches.
                        var responseContent = responseMessage.Content.ReadAsStringAsync();

                        // Any non-success status ends up throwing with the response body, which
                        // stops the push loop and the sync. A 400 first gets the chance to mark
                        // the document posted through CheckDocumentWithApi, and its body is
                        // included in the message; other statuses record only the code.
                        if (!responseMessage.IsSuccessStatusCode)
                        {
                            if (responseMessage.StatusCode == HttpStatusCode.BadRequest)
                            {
                                CheckDocumentWithApi(responseContent.Result, document);
                            }

                            if (responseMessage.StatusCode == HttpStatusCode.BadRequest)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ErrorResource.DocumentNumberWithError + string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode) + CharResource.NewRowWithTabCharacter + responseContent.Result);
                                SyncLogManager.Error(ErrorResource.DocumentNumberWithError + string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode) + CharResource.NewRowWithTabCharacter + responseContent.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ErrorResource.DocumentNumberWithError + string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode));
                                SyncLogManager.Error(ErrorResource.DocumentNumberWithError + string.Format(IntegrationResource.HTTPRequestErrorMessage, responseMessage.StatusCode));
                            }

                            throw new Exception(responseContent.Result);
                        }

                        // The document's own properties are the query parameters. The loop moves
                        // on only if this update removes the document from the selection query's
                        // result; otherwise the next pass selects it again.
                        connection.Execute(QueryResource.QueryProjectDocumentInboundDeliveryUpdateDocumentPosted, document);
                        syncResult.Message?.AppendLine(LogResource.PostEndDocumentToServer + document.DocumentNumber + CharResource.NewRowCharacter);

                        SyncLogManager.Info(LogResource.PostEndDocumentToServer + document.DocumentNumber + CharResource.NewRowCharacter);
                    }

                } while (hasData);

                return syncResult;
            }
        }

        /// <summary>
        /// Reads the 400 body as a document. If that document is signed and all eleven header
        /// fields equal the local ones, the local row gets the same posted update as a successful
        /// post. A null or unsigned reply, or any differing field, changes nothing. The caller
        /// throws afterwards in every case.
        /// </summary>
        private void CheckDocumentWithApi(string responseContent, DocumentInboundDelivery document)
        {
            List<bool> isSameDataList = new List<bool>();

            var documentFromApi = JsonConvert.DeserializeObject<DocumentInboundDelivery>(responseContent);

            // The comparison with true covers both a null deserialized document and a null
            // IsSigned value.
            if (documentFromApi?.IsSigned == true)
            {
                isSameDataList.AddRange(new[]
                {
                    document.DocumentInboundDeliveryGuid == documentFromApi.DocumentInboundDeliveryGuid,
                    document.DocumentInnerNumber == documentFromApi.DocumentInnerNumber,
                    document.DocumentNumber == documentFromApi.DocumentNumber,
                    document.DocumentInboundDeliveryOrderNumber == documentFromApi.DocumentInboundDeliveryOrderNumber,
                    document.DocumentDate == documentFromApi.DocumentDate,
                    document.ConsignorSapCode == documentFromApi.ConsignorSapCode,
                    document.ConsigneeSapCode == documentFromApi.ConsigneeSapCode,
                    document.ContractNumber == documentFromApi.ContractNumber,
                    document.ContractDate == documentFromApi.ContractDate,
                    document.ItemsCount == documentFromApi.ItemsCount,
                    document.TotalSales == documentFromApi.TotalSales
                });

                // isSame is true only when no comparison is false. Comparisons are exact, so
                // TotalSales of 100.00 against 100.01 blocks the update.
                bool isSame = isSameDataList.Any(s => s == false) == false;

                if (isSame)
                {
                    UpdateDocumentAndLineItems(document);
                }
            }
        }

        /// <summary>
        /// Runs the posted-update query for the header on a new connection; line items are not
        /// written here.
        /// </summary>
        private void UpdateDocumentAndLineItems(DocumentInboundDelivery document)
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(QueryResource.QueryProjectDocumentInboundDeliveryUpdateDocumentPosted, document);
            }
        }
        
        /// <summary>
        /// The default charge is read once for the whole batch. Every document must name the
        /// initialization business partner as consignee, or the batch stops with an exception.
        /// Documents earlier in the batch have already been written by separate calls.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<DocumentInboundDelivery> objects)
        {
            decimal defaultCharge = GetDefaultCharge();

            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                BusinessPartner businessPartner = connection.QueryFirstOrDefault<BusinessPartner>(QueryResource.QueryProjectGetBusinessPartnerInitialization);

                if (businessPartner == null)
                {
                    // Without an initialization business partner, no document in the batch is
                    // stored.
                    throw new Exception(SystemResource.SetupConfigInitializationNotFound);
                }

                foreach (DocumentInboundDelivery document in objects)
                {
                    if (document.ConsigneeSapCode != businessPartner.SapCode)
                    {
                        throw new Exception(SystemResource.WrongConfiguration);
                    }

                    DocumentInboundDelivery localDocument = connection.Query<DocumentInboundDelivery>(QueryResource.QueryProjectGetDocumentInboundDeliveryByDocumentGuidAndRowVersion, new { DocumentGuid = document.DocumentInboundDeliveryGuid }).FirstOrDefault();

                    // A signed local copy is never overwritten. Only the incoming RowVersionValue
                    // is stored for that guid, and the run is marked failed without throwing, so
                    // the remaining documents are still processed.
                    if (localDocument != null && localDocument.IsSigned == true)
                    {
                        connection.Execute(QueryResource.QueryProejectUpdateDocumentInboundDeliverySetRowVersionValueById, new { Id = document.RowVersionValue, DocumentGuid = document.DocumentInboundDeliveryGuid });
                        syncResult.IsSuccess = false;
                        syncResult.Message?.AppendLine(ErrorResource.TryToUpdateSignedDocument + JsonConvert.SerializeObject(localDocument));
                    }
                    else
                    {
                        // The header is upserted first, then the line items.
                        InternalInsertOrUpdateDocumentHeader(document);

                        InternalInsertOrUpdateDocumentLineItems(document.DocumentInboundDeliveryLineItemList, defaultCharge);

                        // Validation runs after both upserts, so a mismatch throws with the rows
                        // already written and the success update skipped.
                        UpdateDocumentIfSuccess(document);
                    }
                }
            }
        }

        private decimal GetDefaultCharge()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // This is a percentage; when no row comes back Dapper returns 0, which leaves
                // retail prices equal to sales prices.
                return connection.QueryFirstOrDefault<decimal>(QueryResource.QueryProjectGetDefaultMarkupPersent);
            }
        }
        
        protected override void InternalInsertOrUpdateDocumentHeader(DocumentInboundDelivery document)
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(QueryResource.QueryProjectUpsertDocumentInboundDelivery, document);
            }
        }

        private void InternalInsertOrUpdateDocumentLineItems(List<DocumentInboundDeliveryLineItem> documentInboundDeliveryLineItemList, decimal defaultCharge)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {

                documentInboundDeliveryLineItemList.ForEach(lineItem =>
                {
                    // The line item itself supplies the query parameters. An empty result reads as
                    // false, so the default charge applies.
                    bool productHasMargin = connection.Query<bool>(QueryResource.QueryProjectCheckProductHasMargin, lineItem).FirstOrDefault();
                    // Check if the product has a margin
                    if (productHasMargin)
                    {
                        // Products with their own margin keep the sales price as the retail price.
                        lineItem.PriceSalesRetail = lineItem.PriceSales * 1;
                    }
                    else
                    {
                        // The percentage is turned into a multiplier. For example, with a charge
                        // of 25 and a sales price of 80, the retail price is 80 × 1.25 = 100.
                        lineItem.PriceSalesRetail = lineItem.PriceSales * ((defaultCharge / 100) + 1);
                    }
                });

                // Given a list, Dapper runs the upsert once per line item, with the retail prices
                // computed above.
                connection.Execute(QueryResource.QueryProjectUpsertDocumentInboundDeliveryLineItem, documentInboundDeliveryLineItemList);

            }

        }

        protected override void UpdateDocumentIfSuccess(DocumentInboundDelivery document)
        {
            // Only line items whose GcRecord is null are counted, and that count must equal the
            // document's ItemsCount.
            if (document.ItemsCount != document.DocumentInboundDeliveryLineItemList?.Count(w => w.GcRecord == null))
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(ErrorResource.ItemCountNotMatchErrorMessage);
                SyncLogManager.Error(ErrorResource.ItemCountNotMatchErrorMessage);
                throw new Exception(ErrorResource.ItemCountNotMatchErrorMessage);
            }

            // The total of Quantity × PriceSales over non-deleted items, rounded to 2 places, may
            // differ from TotalSales by at most 1. For example, 3 × 10.50 + 2 × 5.25 = 42.00
            // passes against 42.80 (difference 0.80) but fails against 43.10 (difference 1.10).
            if (document.DocumentInboundDeliveryLineItemList != null && (Math.Abs(Math.Round(document.DocumentInboundDeliveryLineItemList.Where(w => w.GcRecord == null).Sum(w => w.Quantity * w.PriceSales), 2) - document.TotalSales) > 1))
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(ErrorResource.TotalSalesNotMatchErrorMessage);
                SyncLogManager.Error(ErrorResource.TotalSalesNotMatchErrorMessage);
                throw new Exception(ErrorResource.TotalSalesNotMatchErrorMessage);
            }

            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // This is reached only when both checks pass.
                connection.Execute(QueryResource.QueryProejectUpdateDocumentIfSuccess, document);
            }

            syncResult.Message?.AppendLine(SystemResource.SyncSuccessMessage);
            SyncLogManager.Info(SystemResource.LogCreatedBy + document.CreatedBy + SystemResource.LogModifiedBy + document.ModifiedBy + SystemResource.LogService);
        }
    }
}
