/*
 * Sends locally exported app-version history rows to the server in one request and then marks each
 * sent row locally. Unlike services built on the base classes, it keeps its own result object and
 * bearer token. InternalPost catches its own errors and returns them as a result with IsSuccess
 * false, so the catch in Syncronize only sees what fails before that.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class AppVersionHistoryService
    {
        SyncResult _syncResult;
        string _token;

        public AppVersionHistoryService(string token)
        {
            _syncResult = new SyncResult();
            _token = token;
        }

        public SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                _syncResult.Group = syncGroup;
                _syncResult.ServiceType = "8.4 AppVersionHistory Update";

                return InternalPost();
            }
            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                return _syncResult;
            }
        }

        private SyncResult InternalPost()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                try
                {
                    SyncLogManager.Info("AppVersionHistory gönderme senkronizasyonu başladı");

                    // The rows to send are whatever ExportAppVersionHistory returns, and an empty
                    // list is still posted.
                    var lista = connection.Query<AppVersionHistory>("ExportAppVersionHistory").ToList();

                    SyncLogManager.Info($"{lista?.Count()} kayıt gidecek...");

                    HttpClient client = HttpConnectionHelper.GetHttpClient();

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", _token);

                    var response = client.PostAsJsonAsync("updateappversionhistory", lista).Result;
                    // Only the task is kept here; its result is read only on the error path below.
                    var content = response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        _syncResult.IsSuccess = false;
                        _syncResult.Message?.AppendLine($"HATA: Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content.Result}");
                        SyncLogManager.Error($"HATA: Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content.Result}");

                        // Returning here skips the marking loop, so no row is flagged locally
                        // unless the server accepted the whole batch.
                        return _syncResult;
                    }

                    lista.ForEach(a =>
                    {
                        // Rows are marked one at a time with no transaction; if one call fails,
                        // the catch below records the error and the rows after it stay unmarked.
                        connection.Execute("UpdateAppVersionHistory @AppVersionHistoryGuid", new { a.AppVersionHistoryGuid });
                    });

                    _syncResult.Message?.AppendLine("AppVersionHistory gönderme senkronizasyonu Tam Başarılı.");
                    SyncLogManager.Info("AppVersionHistory gönderme senkronizasyonu Tam Başarılı");

                    return _syncResult;
                }
                catch (Exception ex)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                    SyncLogManager.Error("HATA:" + ExceptionHelper.GetErrorMessage(ex));

                    return _syncResult;
                }
            }
        }

    }
}
