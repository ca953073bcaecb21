/*
 * Copies ProductSavingTemperature records from the remote API into the local SQL Server table of
 * the same name, one page at a time. Syncronize puts the group and service type on the shared
 * syncResult and then calls InternalGet. InternalGet loops: GetMaxRowVersion reads the local
 * starting version, the API returns rows newer than it, and InsertOrUpdateObjects upserts each
 * row. Every failure travels up as an exception, and Syncronize turns it into a failed syncResult.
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
    public class SyncProductSavingTemperatureService : BaseSyncService<ProductSavingTemperature>
    {
        public SyncProductSavingTemperatureService(string token) : base(token)
        {

        }

        /// <summary>
        /// No exception leaves this method. Anything InternalGet throws, including the exception
        /// raised for a non-success HTTP status, is logged and returned as syncResult with
        /// IsSuccess false. Message is reached through ?., so when Message is null the text is
        /// skipped but the log entry is still written.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PRODUCTSAVINGTEMPERATURE";

                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Fiyat tip sync servisinde hata meydana geldi. Hata ->\n" + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Fiyat tip senkronizasyonu esnasında hata meydana geldi.. Hata: " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        /// <summary>
        /// The starting version is read again from the database on every pass, and the loop ends at
        /// the first empty page. For example, a stored maximum of 120 sends
        /// producdtsavingtemperature?rowVersionNumber=120&amp;top= followed by
        /// SyncConstant.DefaultApiGetLimit.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            bool hasObjects;

            do
            {
                long maxRowVersion = GetMaxRowVersion();

                var httpResponse = GetRequestToApi("producdtsavingtemperature?rowVersionNumber=" + maxRowVersion.ToString() + "&top=" + SyncConstant.DefaultApiGetLimit);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The body is read before throwing, so the server's error text reaches both
                    // the result message and the exception that Syncronize logs.
                    var content = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);

                    throw new Exception(string.Format("Api request failed -> Status Code : {0}", httpResponse.StatusCode) + "\r\n" + content);
                }

                List<ProductSavingTemperature> objects = JsonConvert.DeserializeObject<List<ProductSavingTemperature>>(httpResponse.Content.ReadAsStringAsync().Result);
                // An empty JSON array gives Count 0. That skips the upsert and ends the loop after
                // this pass.
                hasObjects = objects.Count > 0;

                SyncLogManager.Info(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));
                syncResult.Message?.AppendLine(string.Format("'{0}' baslangıc versiyonlu veriler senkronize edilecek. Veri sayisi: {1}", maxRowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // This is set after each stored page. Any earlier failure would already have
                // thrown, so reaching this line means every page so far was stored.
                syncResult.IsSuccess = true;

            } while (hasObjects);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault<long> returns 0 when the procedure yields no row, so an
                // empty result starts the request from version 0.
                return connection.QueryFirstOrDefault<long>("dbo.spGetMaxId_ProductSavingTemperature", commandType: CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductSavingTemperature> objects)
        {
            SyncLogManager.Info("Fiyat tipi tablosu senkronize edilecek..");
            syncResult.Message?.AppendLine("Fiyat tipi tablosu senkronize edilecek..");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // Dapper fills @Id and the other parameters from the same-named properties of
                    // item. Each row is its own command with no transaction, so rows written
                    // before a failing one stay stored, and the exception ends the whole run.
                    connection.Execute(@"
                                            IF NOT EXISTS(SELECT 1 FROM ProductSavingTemperature WHERE Id = @Id) 
                                                BEGIN 
		                                                INSERT INTO ProductSavingTemperature (Id, Name_Tr, Name_En,CreateDate,ModifyDate,CompanyId,RowVersionValue)
		                                                VALUES(@Id, @Name_Tr, @Name_En, @CreateDate,@ModifyDate,@CompanyId, @RowVersionValue)
                                                END
                                            ELSE
                                                BEGIN
		                                                UPDATE ProductSavingTemperature SET
                                                        Name_Tr = @Name_Tr,
		                                                Name_En = @Name_En ,
		                                                CreateDate = @CreateDate,
		                                                ModifyDate = @ModifyDate,
		                                                CompanyId = @CompanyId,
		                                                RowVersionValue = @RowVersionValue
		                                                WHERE Id = @Id
                                                END
                                        ", item);
                }

                SyncLogManager.Info(string.Format("Fiyat Tipi tablosu senkronize edildi.! Toplam Kayıt : {0}", objects.ToList().Count()));
                // The whole page is appended as JSON, so Message grows by one serialized page for
                // each pass of the loop.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
