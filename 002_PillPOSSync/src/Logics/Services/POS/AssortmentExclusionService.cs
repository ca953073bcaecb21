/*
 * Moves assortment exclusion rows in both directions between the local database and the server.
 * InternalPostDocument pushes locally exported rows in batches and then applies each accepted row
 * locally through the same UpdateAssortmentExclusion procedure that InsertOrUpdateObjects uses for
 * rows pulled by InternalGet. InternalGet pages through server rows newer than the highest local
 * row version and reads that version again after each write. Syncronize here runs only the upload
 * path, and both directions share the inherited syncResult and Token.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class AssortmentExclusionService : BaseDocumentSyncService<AssortmentExclusion>
    {
        public AssortmentExclusionService(string token) : base(token) { }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "1.17 AssortmentExclusion Update";

                // The return value is ignored because InternalPostDocument fills in the same
                // syncResult that is returned below.
                InternalPostDocument();

                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("HATA:" + ExceptionHelper.GetErrorMessage(ex));

                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                try
                {
                    var hasData = true;

                    while (hasData)
                    {
                        // The export runs again on each pass, so the loop ends only when the
                        // procedure returns no rows or an error is thrown. It therefore depends on
                        // the local updates below removing sent rows from the next export.
                        var lista = connection.Query<AssortmentExclusion>("ExportAssortmentExclusion").ToList();

                        hasData = lista.Any();

                        SyncLogManager.Info($"{lista.Count} Kayıt gidecek...");
                        syncResult.Message?.AppendLine($"{lista.Count} Kayıt gidecek...");

                        if (lista.Count == 0)
                            break;

                        // The client and its authorization header are fetched again for every
                        // batch.
                        HttpClient client = HttpConnectionHelper.GetHttpClient();

                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", Token);

                        // This API path has the same name as the local stored procedure called
                        // below, but here the whole batch is sent as a JSON HTTP POST.
                        var response = client.PostAsJsonAsync("UpdateAssortmentExclusion", lista).Result;
                        var content = response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            hasData = false;

                            // For 400 and 500 responses the server's body goes into the message;
                            // for any other failure status only the code is reported.
                            if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"HATA:Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content.Result}");
                                SyncLogManager.Error($"HATA:Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content.Result}");
                                // This method's own catch takes the exception, so the error text
                                // is appended twice and Syncronize gets an ordinary failed result.
                                throw new Exception($"HATA:Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content.Result}");
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"HATA:Sunucu yanıt vermedi ({response.StatusCode})");
                                SyncLogManager.Error($"HATA:Sunucu yanıt vermedi ({response.StatusCode})");
                                throw new Exception($"HATA:Sunucu yanıt vermedi ({response.StatusCode})");
                            }
                        }

                        lista.ForEach(assortment =>
                        {
                            // Each row is written locally only after the server accepts the batch,
                            // one call per row. A failure partway through leaves earlier rows
                            // written and is caught below.
                            connection.Execute("UpdateAssortmentExclusion @ShopSapCode, @ItemSapCode, @RelatedShopSapCode, @AssortmentExclusionGuid, @RowVersionValue, @SetOperationDateTime", assortment);

                            syncResult.Message?.AppendLine("Dükkan: " + assortment.ShopSapCode + " Stok: ");
                            SyncLogManager.Info("Dükkan: " + assortment.ShopSapCode + " Stok: ");
                        });
                    }

                    return syncResult;
                }
                catch (Exception ex)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                    SyncLogManager.Error("HATA:" + ExceptionHelper.GetErrorMessage(ex));

                    return syncResult;
                }
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasData;

            do
            {
                var maxRowVersion = GetMaxRowVersion();
                // No count is sent, so the page size is whatever the server returns; the loop
                // stops at the first empty page.
                var response = GetRequestToApi($"GetAssortmentExclusion?rowVersionValue={maxRowVersion}");

                if (!response.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    // The body is read twice, once for the message and once for the exception
                    // text.
                    syncResult.Message?.AppendLine($"Sunucu yanıt vermedi ({"AssortmentExclusion"}). Hata kodu:{response.StatusCode}{Environment.NewLine}{response.Content.ReadAsStringAsync().Result}");
                    throw new Exception($"Sunucu yanıt vermedi ({"AssortmentExclusion"}). Hata kodu:{response.StatusCode}{Environment.NewLine}{response.Content.ReadAsStringAsync().Result}");
                }

                var objectResult = JsonConvert.DeserializeObject<List<AssortmentExclusion>>(response.Content.ReadAsStringAsync().Result);

                hasData = objectResult.Count > 0;

                SyncLogManager.Info($"AssortmentExclusion - Verilen Maksimum Versiyon:{maxRowVersion} - Getirilen Kayıt:{objectResult.Count}");
                syncResult.Message?.AppendLine($"AssortmentExclusion - Verilen Maksimum Versiyon:{maxRowVersion} - Getirilen Kayıt{objectResult.Count}...");

                // The next pass gets its start version from GetMaxRowVersion, so progress depends
                // on these writes raising the value the database function reports.
                if (objectResult.Count > 0)
                    InsertOrUpdateObjects(objectResult);
            }
            while (hasData);


            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.QueryFirstOrDefault<long>("SELECT [dbo].[GetSyncTableMaxVersionValue]('AssortmentExclusion')");
        }

        protected override void InsertOrUpdateObjects(IEnumerable<AssortmentExclusion> objects)
        {
            SyncLogManager.Info("AssortmentExclusion senkronizasyonu: Veritabanına Kayıt Başladı");
            syncResult.Message?.AppendLine("AssortmentExclusion senkronizasyonu: Veritabanına Kayıt Başladı");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var lista = objects.ToList();
                lista.ForEach(item =>
                {
                    try
                    {
                        // The per-row try lets the error name the failing row by version and shop
                        // code. The new exception does not carry the original error, and throwing
                        // inside ForEach stops the remaining rows while earlier ones stay written.
                        connection.Execute("UpdateAssortmentExclusion @ShopSapCode, @ItemSapCode, @RelatedShopSapCode, @AssortmentExclusionGuid, @RowVersionValue, @SetOperationDateTime", item);
                    }
                    catch (Exception)
                    {
                        throw new Exception($"Version:{item.RowVersionValue} - ShopSapCode:{item.ShopSapCode} - KAYIT HATASI");
                    }
                });
            }
        }
    }
}
