/*
 * Reports the results of every service in one run to the remote api/syncresult endpoint. When that
 * report fails or throws, it appends a failure entry to the caller's list, so the failed report
 * becomes part of the results itself.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class PosSyncService
    {
        public static void SendSyncResult(ref List<SyncResult> syncResults)
        {
            try
            {
                var token = TokenManager.GetToken();
                var http = HttpConnectionHelper.GetHttpClient();
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // Each StringBuilder message is flattened to a string; a null Message throws here
                // and lands in the catch below.
                var list = syncResults.ConvertAll(s => new
                    {ServiceType = s.ServiceType, IsSuccess = s.IsSuccess, Message = s.Message.ToString(), s.Group});

                JsonConvert.SerializeObject(list);

                var result = http.PostAsJsonAsync("api/syncresult", list).Result;

                if (!result.IsSuccessStatusCode)
                {
                    SyncLogManager.Error($"Envio de resultado de sincronização mal sucedido: {result.Content.ReadAsStringAsync().Result}. Erro: {result.StatusCode}");
                    // The appended entry has no Group, and because the list was already posted,
                    // this entry is not sent.
                    syncResults.Add(new SyncResult
                    {
                        ServiceType = "PosSyncService",
                        IsSuccess = false,
                        Message = new System.Text.StringBuilder($"Envio de resultado de sincronização mal sucedido: {result.Content.ReadAsStringAsync().Result}. Erro: {result.StatusCode}")
                    });
                    
                    // Returns early so the success line below is not logged.
                    return;
                }

                SyncLogManager.Info("Envio de resultado de sincronização bem sucedido");
            }
            catch (Exception e)
            {
                SyncLogManager.Error("Houve uma falha ao enviar o resultado da sincronização Pos -> SAP: " + ExceptionHelper.GetErrorMessage(e));
                syncResults.Add(new SyncResult
                {
                    ServiceType = "PosSyncService",
                    IsSuccess = false,
                    Message = new System.Text.StringBuilder("Houve uma falha ao enviar o resultado da sincronização Pos -> SAP: " + ExceptionHelper.GetErrorMessage(e))
                });
            }
        }
    }
}
