/*
 * Abstract base for services that fetch objects from an HTTP API with a bearer token and write
 * them to the local database. The constructor stores the token and creates one SyncResult that the
 * subclass fills in across its calls. The virtual fetch, insert, update and max-value hooks
 * default to empty results, zero or nothing, so a subclass overrides only the steps it uses.
 */
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts
{
    public abstract class BaseRestoreService<TModel> : IBaseGetService<TModel>
    {
        /// <summary>
        /// Sent as the bearer token on every request made by GetObjectsFromApi.
        /// </summary>
        protected string Token;
        /// <summary>
        /// Created once per service instance, so messages and the success flag build up over every
        /// call on that instance.
        /// </summary>
        protected SyncResult _syncResult;
        protected BaseRestoreService(string token)
        {
            _syncResult = new SyncResult();
            Token = token;
        }
        /// <summary>
        /// Blocks on .Result until the response arrives. The query goes to GetAsync unchanged, so a
        /// relative path needs a base address on the client the helper returns.
        /// </summary>
        public HttpResponseMessage GetObjectsFromApi(string query)
        {
            var httpClient = Helpers.HttpConnectionHelper.GetHttpClient();
            // Set on every call, replacing any Authorization header the client already had.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return httpClient.GetAsync(query).Result;
        }
        public virtual SyncResult GetAndInsertObjects()
        {
            return new SyncResult();
        }
        public virtual SyncResult GetAndUpdateObjects()
        {
            return new SyncResult();
        }
        public virtual long GetMaxValue()
        {
            return 0;
        }
        public virtual void InsertObjects(List<TModel> objects)
        {
        }
        public virtual void UpdateObjects(List<TModel> objects)
        {
        }
        /// <summary>
        /// SQL kept as an embedded resource: Queries/{service class name}.{key}.sql.
        /// </summary>
        protected static string GetQueryFromResource<T>(string key)
        {
            // For example, GetQueryFromResource<BatchOperationRestoreService>("Insert") opens
            // "Queries.BatchOperationRestoreService.Insert.sql". If no resource has that name,
            // GetManifestResourceStream returns null and the StreamReader constructor throws.
            using (var reader = new System.IO.StreamReader(typeof(T).Assembly.GetManifestResourceStream($"Queries.{typeof(T).Name}.{key}.sql")))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
