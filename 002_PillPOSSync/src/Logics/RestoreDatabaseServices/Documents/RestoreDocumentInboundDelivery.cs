/*
 * Downloads inbound delivery documents from an API in batches and writes them, with their line
 * items, into SQL Server through stored procedures. Restore is the entry point: it runs
 * GetAndInsertObjects and turns any exception into a failed result. Each pass asks the database
 * for the current high index, sends it to the API as LastIndexNumber, and writes the returned
 * documents one by one. For each document the header is inserted, then the line items with
 * computed retail prices, then totals are validated before the status update. All steps report
 * into the shared _syncResult and the sync log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentInboundDelivery : BaseRestoreService<DocumentInboundDelivery>, IRestoreService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestoreDocumentInboundDelivery(string token) : base(token) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncResult Restore()
        {
            // Exceptions thrown by the download or validation steps land here, so a single failed
            // document stops every document after it but still returns a result marked
            // unsuccessful.
            try
            {
                _syncResult.ServiceType = nameof(RestoreDocumentInboundDelivery);
                    return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine($"Bitti: {ExceptionHelper.GetErrorMessage(e)}");
                SyncLogManager.Error($"Bitti: {ExceptionHelper.GetErrorMessage(e)}");
                return _syncResult;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult GetAndInsertObjects()
        {
            bool hasObject;
            // The loop ends only when the API returns an empty list, so each pass depends on
            // GetMaxValue reflecting the rows written in the previous pass.
            do
            {
                var maxValue = GetMaxValue();
                var response = GetObjectsFromApi($"LastIndexNumber={maxValue}");
                // A non-success status throws after recording the response body; Restore catches
                // it.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($" Get Error: {response.StatusCode} \n {response.Content.ReadAsStringAsync().Result}");
                    throw new Exception($" Get Error: {response.StatusCode} \n {response.Content.ReadAsStringAsync().Result}");
                }

                var documentList = JsonConvert.DeserializeObject<List<DocumentInboundDelivery>>(response.Content.ReadAsStringAsync().Result);

                // The flag is computed before inserting, so an empty batch both skips the insert
                // and ends the loop.
                hasObject = documentList.Count > 0;

                SyncLogManager.Info($"Start - Download IndexNumber: {maxValue} Common Data Count {documentList.Count}");
                _syncResult.Message?.AppendLine($"Start - Download IndexNumber: {maxValue} Common Data Count {documentList.Count}");
                if (documentList.Count > 0)
                {
                    InsertObjects(documentList);
                }

            } while (hasObject);


            return _syncResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetMaxValue()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault yields 0 when the procedure returns no row, so the first
                // request on an empty table sends LastIndexNumber=0.
                return connection.QueryFirstOrDefault<long>("PDT_InboundDeliveryStatusById_SP", commandType: CommandType.StoredProcedure);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertObjects(List<DocumentInboundDelivery> documents)
        {
            // Read once per batch and shared by every line item of every document in it.
            decimal defaultCharge = GetDefaultCharge();

            // Order matters: the header and lines are written before validation runs, so a
            // mismatch throws only after they are stored, and the status update is skipped.
            foreach (var document in documents)
            {
                InternalInsertDocumentHeader(document);
                InternalDocumentLineItems(document.DocumentInboundDeliveryLineItemList, defaultCharge);
                UpdateDocumentIfSuccess(document);
                SyncLogManager.Info($"End - Download Document Count {documents.Count}");
                _syncResult.Message?.AppendLine($"End - Download Document Count {documents.Count}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal GetDefaultCharge()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Returns 0 when no row matches, in which case the markup factor becomes 1 and
                // retail equals the sales price.
                return connection.QueryFirstOrDefault<decimal>("SELECT TOP 1 ChargePercent From ManagementBranches WHERE Guid = 'd9af015f-a428-4f44-8e19-000e7e25c0ec'");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInsertDocumentHeader(DocumentInboundDelivery document)
        {
            SyncLogManager.Info("Start - documents are written to the Database");
            _syncResult.Message?.AppendLine("Start - documents are written to the Database");
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute("PDT_InboundDeliveryInsert_SP", document);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalDocumentLineItems(List<DocumentInboundDeliveryLineItem> documentInboundDeliveryLineItemList, decimal defaultCharge)
        {
            SyncLogManager.Info($"Indirilen Ürün Sayısı : {documentInboundDeliveryLineItemList.Count}" +
                      " - Start - LineItems are written to the Database");
            _syncResult.Message?.AppendLine($"Indirilen Ürün Sayısı : {documentInboundDeliveryLineItemList.Count}" +
                                            " - Start - LineItems are written to the Database");
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                documentInboundDeliveryLineItemList.ForEach(item =>
                {
                    // An empty Guid is turned into null so the unit reference is passed to the
                    // line item procedure as NULL rather than as an all-zero value.
                    if (item.ProductUnitInfoGuid == Guid.Empty)
                        item.ProductUnitInfoGuid = null;


                    // Each item supplies its own ProductGuid as the parameter; an unknown product
                    // yields false and therefore gets the markup.
                    bool isVatIncluded = connection.Query<bool>("Select IsVatIncluded From Products WHERE ProductGuid = @ProductGuid", item).FirstOrDefault();

                    // VAT-included products keep their sales price; others are marked up, for
                    // example PriceSales 50 with a 20 percent charge gives 50 * (0.20 + 1) = 60.
                    if (isVatIncluded)
                        item.PriceSalesRetail = item.PriceSales * 1;
                    else
                        item.PriceSalesRetail = item.PriceSales * ((defaultCharge / 100) + 1);
                });

                // Dapper runs the procedure once for each item in the list, using that item's
                // properties as parameters.
                connection.Execute("PDT_InboundDeliveryLineItem_SP", documentInboundDeliveryLineItemList);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDocumentIfSuccess(DocumentInboundDelivery document)
        {
            //Sayı & Toplam Değer Validasyonu
            var totalCount = document.ItemsCount;
            // Only lines whose GcRecord is null are counted. A null list gives a null count, which
            // fails the comparison unless ItemsCount is also null.
            int? rowCount = document.DocumentInboundDeliveryLineItemList?.Count(w => w.GcRecord == null);

            if (!(totalCount == rowCount))
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine($"Sayı veya Toplam Değer eşit değil");
                SyncLogManager.Error($"Sayı veya Toplam Değer eşit değil");
                throw new Exception($"Sayı veya Toplam Değer eşit değil");
            }

            if (document.DocumentInboundDeliveryLineItemList != null)
            {
                // The sum of Quantity * PriceSales over live lines is rounded to 2 decimals and
                // may differ from TotalSales by up to 1. For example, a sum of 100.004 rounds to
                // 100.00 and passes against 100.90 but fails against 101.50.
                if (Math.Abs(Math.Round(document.DocumentInboundDeliveryLineItemList.Where(w => w.GcRecord == null).Sum(w => w.Quantity * w.PriceSales), 2) - document.TotalSales) > 1)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"Sayı veya Toplam Değer eşit değil");
                    SyncLogManager.Error($"Sayı veya Toplam Değer eşit değil");
                    throw new Exception("Sayı veya Toplam Değer eşit değil");
                }
            }


            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute("PDT_InboundDeliveryStatusUpdate_SP", document);
            }

            // Set again after every document that passes, so a batch that finishes reports
            // success.
            _syncResult.IsSuccess = true;
        }
    }
}
