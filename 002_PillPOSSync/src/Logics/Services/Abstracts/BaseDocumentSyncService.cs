/*
 * Extends the sync base with a single-shot authenticated GET for document endpoints. It also adds
 * empty virtual hooks for posting a document, writing its header and updating it after success,
 * which subclasses override as needed.
 */
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers.Models;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Abstracts
{
    public abstract class BaseDocumentSyncService<TModel> : BaseSyncService<TModel>
    {
        protected BaseDocumentSyncService(string token) : base(token)
        {
        }

        /// <summary>
        /// Unlike GetRequestToApi, the query is sent once as given, with no retry or status check,
        /// so the caller must inspect the response.
        /// </summary>
        internal HttpResponseMessage GetDocumentsFromApi(string query)
        {
            var httpClient = HttpConnectionHelper.GetHttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return httpClient.GetAsync(query).Result;
        }

        protected virtual SyncResult InternalPostDocument() => new SyncResult();

        protected virtual void InternalInsertOrUpdateDocumentHeader(TModel document)
        { }

        protected virtual void UpdateDocumentIfSuccess(TModel document)
        { }
    }
}
