/*
 * Copies ProductUnit records from the remote API into the local ProductUnit table, one page at a
 * time, and loops until a page comes back empty. Syncronize records the group and service type on
 * the shared syncResult before calling InternalGet. Each pass of InternalGet asks GetMaxRowVersion
 * for the local starting version, requests newer rows and passes them to InsertOrUpdateObjects for
 * a row-by-row upsert keyed on Id. A non-success status or a database error is thrown, and
 * Syncronize catches it and reports it as a failed result.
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
    public class SyncProductUnitService : BaseSyncService<ProductUnit>
    {
        public SyncProductUnitService(string token) : base(token)
        {

        }

        /// <summary>
        /// Every exception is swallowed here. The caller receives syncResult with IsSuccess false,
        /// and the error text is logged and, when Message is not null, appended to it.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PRODUCTUNIT";

                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Ürün - Birim sync servisinde hata meydana geldi. Hata ->\n" + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Ürün - Birim  senkronizasyonu esnasında hata meydana geldi.. Hata: " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasObjects;

            do
            {
                // The starting point is taken from the database on each pass rather than carried
                // over in memory. Progress therefore depends on what this procedure returns after
                // the previous page was written.
                long maxRowVersion = GetMaxRowVersion();

                // For example, a stored maximum of 45 requests
                // productunit?rowVersionNumber=45&top= followed by
                // SyncConstant.DefaultApiGetLimit.
                var httpResponse = GetRequestToApi("productunit?rowVersionNumber=" + maxRowVersion.ToString() + "&top=" + SyncConstant.DefaultApiGetLimit);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The error body is captured so it appears both in Message and in the
                    // exception text that Syncronize logs.
                    var content = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);

                    throw new Exception(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);
                }

                List<ProductUnit> objects = JsonConvert.DeserializeObject<List<ProductUnit>>(httpResponse.Content.ReadAsStringAsync().Result);
                // A page with no rows sets hasObjects to false, skips the upsert and makes this
                // the last pass.
                hasObjects = objects.Count > 0;

                SyncLogManager.Info(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));
                syncResult.Message?.AppendLine(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // This is only reached after the page was fully stored, because any failure above
                // throws.
                syncResult.IsSuccess = true;

            } while (hasObjects);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // An empty procedure result gives 0 through QueryFirstOrDefault<long>, so the
                // first request starts from version 0.
                return connection.QueryFirstOrDefault<long>("dbo.spGetMaxId_ProductUnit", commandType: CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductUnit> objects)
        {
            SyncLogManager.Info("Ürün - Birim tablosu senkronize edilecek..");
            syncResult.Message?.AppendLine("Ürün - Birim tablosu senkronize edilecek..");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // The statement inserts when no row has this Id and otherwise overwrites every
                    // listed column. Dapper takes each @ value from the same-named property of
                    // item. There is no transaction, so a failure partway through leaves the
                    // earlier rows of the page stored.
                    connection.Execute(@"
                                           IF NOT EXISTS(SELECT 1 FROM ProductUnit WHERE Id = @Id) 
                                                BEGIN 
		                                                INSERT INTO ProductUnit (Id, Name_Tr, Name_En, ShortName_Tr, ShortName_En, OrderNumber, SalesUnit,QuantityPerUnit,VisibleToRetailer,CreateDate,ModifyDate,CompanyId,RowVersionValue)
		                                                VALUES(@Id, @Name_Tr, @Name_En, @ShortName_Tr, @ShortName_En, @OrderNumber, @SalesUnit, @QuantityPerUnit, @VisibleToRetailer,@CreateDate,@ModifyDate,@CompanyId, @RowVersionValue)
                                                END
                                            ELSE
	                                            BEGIN
		                                                UPDATE ProductUnit SET
		                                                Name_Tr = @Name_Tr,
		                                                Name_En = @Name_En,
		                                                ShortName_Tr = @ShortName_Tr,
		                                                ShortName_En = @ShortName_En,
		                                                OrderNumber = @OrderNumber,
		                                                SalesUnit = @SalesUnit,
		                                                QuantityPerUnit = @QuantityPerUnit,
		                                                VisibleToRetailer = @VisibleToRetailer,
		                                                CreateDate = @CreateDate,
		                                                ModifyDate = @ModifyDate,
		                                                CompanyId = @CompanyId,
		                                                RowVersionValue = @RowVersionValue
		                                                WHERE Id = @Id
	                                                END
                                        ", item);
                }

                SyncLogManager.Info(string.Format("Ürün - Birim tablosu senkronize edildi.! Toplam Kayıt : {0}", objects.ToList().Count()));
                // The serialized page is added to Message on every pass, so its size grows with
                // the number of pages.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
