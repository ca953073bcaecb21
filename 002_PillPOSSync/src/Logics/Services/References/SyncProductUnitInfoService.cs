/*
 * Copies ProductUnitInfo rows from the remote API into the local table of that name, one page at a
 * time, until the API returns an empty page. Syncronize stamps the shared syncResult with the
 * group and service type and calls InternalGet. Each pass of InternalGet reads the local starting
 * version through a stored procedure, fetches up to SyncConstant.DefaultApiGetLimit newer rows and
 * hands them to InsertOrUpdateObjects. That method upserts each row and then records the page's
 * highest RowVersionValue in dbo.ParameterSyncTableVersion. Errors travel up as exceptions and are
 * turned into a failed result in one place, Syncronize.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncProductUnitInfoService : BaseSyncService<ProductUnitInfo>
    {
        public SyncProductUnitInfoService(string token) : base(token)
        {

        }

        /// <summary>
        /// Callers always get syncResult back. When InternalGet throws, IsSuccess becomes false and
        /// the error text goes to both the log and Message, provided Message is not null.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PRODUCTUNITINFO";

                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Ürün - Birim ilişki sync servisinde hata meydana geldi. Hata ->\n" + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Ürün - Birim ilişki senkronizasyonu esnasında hata meydana geldi.. Hata: " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        /// <summary>
        /// Repeats until the API returns an empty page. A row that fails to upsert ends the run
        /// before the stored maximum is raised, so the next run asks for the same page again.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            bool hasObjects;

            do
            {
                // This value is read fresh on each pass. The next request starts later only if
                // this stored procedure reflects the rows or the version written on the previous
                // pass.
                long maxRowVersion = GetMaxRowVersion();

                // For example, a procedure that returns no row yields 0, which produces
                // productunitInfo?rowVersionNumber=0&top= followed by the configured limit.
                var httpResponse = GetRequestToApi("productunitInfo?rowVersionNumber=" + maxRowVersion.ToString() + "&top=" + SyncConstant.DefaultApiGetLimit);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The response body is read before throwing so the server's error text appears
                    // in the result message and in the exception that Syncronize logs.
                    var content = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);

                    throw new Exception(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);
                }

                List<ProductUnitInfo> objects = JsonConvert.DeserializeObject<List<ProductUnitInfo>>(httpResponse.Content.ReadAsStringAsync().Result);
                // An empty array ends the loop after this pass without calling
                // InsertOrUpdateObjects, so no version update is written for it.
                hasObjects = objects.Count > 0;

                SyncLogManager.Info(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));
                syncResult.Message?.AppendLine(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // This is reached only when the page was stored in full. A failure anywhere above
                // throws first.
                syncResult.IsSuccess = true;

            } while (hasObjects);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // When the procedure returns no row, QueryFirstOrDefault<long> gives the default
                // of long, which is 0.
                return connection.QueryFirstOrDefault<long>("dbo.spGetMaxId_ProductUnitInfo", commandType: CommandType.StoredProcedure);
            }
        }

        /// <summary>
        /// As in the sibling services, a failing row stops the page.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<ProductUnitInfo> objects)
        {
            SyncLogManager.Info("Ürün - Birim ilişki tablosu senkronize edilecek..");
            syncResult.Message?.AppendLine("Ürün - Birim ilişki tablosu senkronize edilecek..");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // An exception from this row's upsert reaches Syncronize, which logs it and
                    // reports the run failed.
                    try
                    {
                        // Dapper binds each @ parameter from the same-named property of item. Rows
                        // are sent one command at a time without a transaction, so rows stored
                        // before a failing one remain in the table.
                        connection.Execute(@"
                                               IF NOT EXISTS(SELECT 1 FROM ProductUnitInfo WHERE Id = @Id) 
                                                BEGIN 
		                                                INSERT INTO ProductUnitInfo (Id,  UnitId, OrderNumber, ProductId, QuantityPerUnit, VisibleToRetailer,ParentUnitId, CreateDate,ModifyDate,CompanyId,RowVersionValue)
		                                                VALUES(@Id, @UnitId, @OrderNumber, @ProductId, @QuantityPerUnit, @VisibleToRetailer, @ParentUnitId,  @CreateDate,@ModifyDate,@CompanyId, @RowVersionValue)
                                                END
                                            ELSE
	                                            BEGIN
		                                                UPDATE ProductUnitInfo SET
		                                                UnitId = @UnitId,
		                                                OrderNumber = @OrderNumber,
		                                                ProductId = @ProductId,
		                                                QuantityPerUnit = @QuantityPerUnit,
		                                                VisibleToRetailer = @VisibleToRetailer,
		                                                ParentUnitId = @ParentUnitId,
		                                                CreateDate = @CreateDate,
		                                                ModifyDate = @ModifyDate,
		                                                CompanyId = @CompanyId,
		                                                RowVersionValue = @RowVersionValue
		                                                WHERE Id = @Id
	                                                END
                                        ", item);
                    }
                    catch (Exception)
                    {
                        // A bare throw passes the original exception on with its stack trace
                        // intact.
                        throw;
                    }
                }

                // Stores the largest RowVersionValue in the page, reached only when every row was
                // stored. For example, with versions 5, 9 and 7 it writes 9.
                if (objects != null && objects.Any())
                    connection.Execute("UPDATE dbo.ParameterSyncTableVersion SET RowVersionValue = @RowVersionValue WHERE [TableName] = 'ProductUnitInfo'", new { RowVersionValue = objects.Max(m => m.RowVersionValue) });

                // ToList walks the page again only to count it. For the List that InternalGet
                // passes in, this equals its number of elements.
                SyncLogManager.Info(string.Format("Ürün - Birim ilişki tablosu senkronize edildi.! Toplam Kayıt : {0}", objects.ToList().Count()));
                // Each page is appended as JSON, so Message grows with every pass of the loop.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
