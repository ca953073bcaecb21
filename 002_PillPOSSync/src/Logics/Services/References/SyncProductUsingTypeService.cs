/*
 * Copies ProductUsingType records from the remote API into the local ProductUsingType table, one
 * page at a time. Syncronize tags the shared syncResult with the group and service type and runs
 * InternalGet. That loop reads a starting version from a stored procedure, fetches up to
 * SyncConstant.DefaultApiGetLimit newer rows and upserts them through InsertOrUpdateObjects,
 * stopping when a page is empty. Failures surface as exceptions that Syncronize converts into a
 * failed result.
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

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncProductUsingTypeService : BaseSyncService<ProductUsingType>
    {
        public SyncProductUsingTypeService(string token) : base(token)
        {

        }

        /// <summary>
        /// Any exception from InternalGet ends here. It is logged, appended to Message when Message
        /// is not null, and returned as syncResult with IsSuccess false, never rethrown.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PRODUCTUSINGTYPE";

                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("İlaç kullanım ö	lçeği sync servisinde hata meydana geldi. Hata ->\n" + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("İlaç kullanım ölçeği senkronizasyonu esnasında hata meydana geldi.. Hata: " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasObjects;

            do
            {
                // This is re-queried on every pass. The next request can start further on only if
                // the procedure sees what the previous pass wrote.
                long maxRowVersion = GetMaxRowVersion();

                // For example, a stored maximum of 300 sends
                // productusingtype?rowVersionNumber=300&top= followed by the configured limit.
                var httpResponse = GetRequestToApi("productusingtype?rowVersionNumber=" + maxRowVersion.ToString() + "&top=" + SyncConstant.DefaultApiGetLimit);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The body is read so that the server's error text reaches both Message and
                    // the thrown exception.
                    var content = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);

                    throw new Exception(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);
                }

                List<ProductUsingType> objects = JsonConvert.DeserializeObject<List<ProductUsingType>>(httpResponse.Content.ReadAsStringAsync().Result);
                // An empty array leaves hasObjects false, so no upsert runs and the loop stops
                // after this pass.
                hasObjects = objects.Count > 0;

                SyncLogManager.Info(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));
                syncResult.Message?.AppendLine(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // This runs only after the page was stored completely, since an error above would
                // have thrown.
                syncResult.IsSuccess = true;

            } while (hasObjects);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault<long> returns 0 when the procedure yields no row.
                return connection.QueryFirstOrDefault<long>("dbo.spGetMaxId_ProductUsingType", commandType: CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductUsingType> objects)
        {
            SyncLogManager.Info("İlaç kullanım ölçeği tablosu senkronize edilecek..");
            syncResult.Message?.AppendLine("İlaç kullanım ölçeği tablosu senkronize edilecek..");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // The statement inserts the row if its Id is absent and otherwise updates
                    // UnitId, ProductId, ParentUnitId and the other listed columns. Dapper
                    // supplies each @ value from the same-named property of item. Each row is a
                    // separate command outside any transaction, so rows stored before a failing
                    // one are kept.
                    connection.Execute(@"
                                            IF NOT EXISTS(SELECT 1 FROM ProductUsingType WHERE Id = @Id) 
                                                BEGIN 
		                                                INSERT INTO ProductUsingType (Id,  UnitId, OrderNumber, ProductId, QuantityPerUnit, VisibleToRetailer,ParentUnitId, CreateDate,ModifyDate,CompanyId,RowVersionValue)
		                                                VALUES(@Id, @UnitId, @OrderNumber, @ProductId, @QuantityPerUnit, @VisibleToRetailer, @ParentUnitId,  @CreateDate,@ModifyDate,@CompanyId, @RowVersionValue)
                                                END
                                            ELSE
	                                            BEGIN
		                                                UPDATE ProductUsingType SET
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

                SyncLogManager.Info(string.Format("İlaç kullanım ölçeği  tablosu senkronize edildi.! Toplam Kayıt : {0}", objects.ToList().Count()));
                // The full page is appended as JSON, which makes Message grow by one page for each
                // pass.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
