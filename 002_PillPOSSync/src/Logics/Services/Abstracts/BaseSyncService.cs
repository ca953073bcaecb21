/*
 * Base for sync services: it holds the bearer token and a SyncResult that a derived service's
 * methods share, and provides a GET helper that retries with smaller page sizes. Derived classes
 * implement Syncronize and override the empty hooks for fetching, reading the local row-version
 * cursor and saving objects.
 */
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Abstracts.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Abstracts
{
    public abstract class BaseSyncService<TModel> : ISyncService
    {
        protected string Token;
        protected SyncResult syncResult;

        public abstract SyncResult Syncronize(SyncGroup syncGroup);

        protected BaseSyncService(string token)
        {
            syncResult = new SyncResult();
            Token = token;
        }

        protected HttpResponseMessage GetRequestToApi(string query)
        {
            var httpClient = HttpConnectionHelper.GetHttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

            var response = new HttpResponseMessage();
            // The query is formatted with each take in turn, so a {0} placeholder becomes 1000,
            // then 500, then 200. A query without a placeholder is sent unchanged each time.
            var takes = new List<int>() { 1000, 500, 200 };
            var index = 0;
            foreach (var take in takes)
            {
                try
                {
                    index++;
                    response = httpClient.GetAsync(string.Format(query, take)).Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        SyncLogManager.Error($"HttpStatusCode {response.StatusCode} : Hata : {response.Content.ReadAsStringAsync().Result}");
                        continue;
                    }
                    return response;
                }
                catch (Exception e)
                {
                    // An exception on the first or second attempt is logged and the next take is
                    // tried. On the third attempt it is rethrown.
                    if (index >= takes.Count)
                    {
                        throw;
                    }
                    SyncLogManager.Error($"{index}. Deneme({take}) ->Beklenmedik bir hata oluştu.{e.Message} -> ");
                }
            }


            // Reached only when the third attempt returned a non-success status, because a
            // third-attempt exception is rethrown above. This check therefore throws.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception("Bir hata oluştu, istek tekrar gönderilecek!");
            }

            return response;
        }

        protected virtual SyncResult InternalGet() => new SyncResult();

        protected virtual long GetMaxRowVersion() => default;

        protected virtual void InsertOrUpdateObjects(IEnumerable<TModel> objects)
        { }
    }
}
