/*
 * Copies BusinessPartnerType records from the remote API into the local SQL Server database.
 * Syncronize sets the group and service name on the shared syncResult and delegates to
 * InternalGet, which loops: read the local max row version, request up to 1000 records from it,
 * save them through a stored procedure, and stop once a batch is empty. A non-success response
 * throws, and Syncronize turns the exception into a failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Organization;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.Organization
{
    public class BusinessPartnerTypeService : BaseSyncService<BusinessPartnerType>
    {
        public BusinessPartnerTypeService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = nameof(BusinessPartnerTypeService);

                // Exceptions from the loop, including the HTTP status failure, are caught below
                // and reported in syncResult rather than rethrown.
                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("SyncBusinessPartnerType.Syncronize => " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("SyncBusinessPartnerType.Syncronize => " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            // inside do-while until nothing remains to download
            bool syncNext;
            do
            {
                // Read again on each iteration so the request follows the rows saved by the
                // previous one; with no row the value is 0.
                var maxRowVersion = this.GetMaxRowVersion();
                var response = GetRequestToApi("Organization/GetBusinessPartnerTypeListWithRowVersion?rowVersion=" +
                                               maxRowVersion.ToString() + "&getCount=1000");

                // if there is an error then we need to got out from this service method.
                if (!response.IsSuccessStatusCode)
                {
                    // The response body is read before throwing so the server's message goes into
                    // both syncResult and the exception text.
                    var message = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("SyncBusinessPartnerType.InternalTake => " +
                                                   $"StatusCode:{response.StatusCode}" + " Message:" + message);

                    throw new Exception(
                        "SyncBusinessPartnerType.InternalTake => " + $"StatusCode:{response.StatusCode}" +
                        " Message:" + message);

                }

                // If server has data for BusinessPartnerType then we need to serialize it.
                var entityResultList =
                    JsonConvert.DeserializeObject<List<BusinessPartnerType>>(response.Content.ReadAsStringAsync()
                        .Result);
                // Decided before saving: a non-empty batch always triggers another request, and
                // only an empty list ends the loop.
                syncNext = entityResultList.Count > 0;
                SyncLogManager.Info($"SyncBusinessPartnerType.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                    $" ItemCount:{entityResultList.Count}");
                syncResult.Message?.AppendLine($"SyncBusinessPartnerType.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                               $" ItemCount:{entityResultList.Count}");
                
                // We already know there is a data in that point. We need to do something for db transaction.
                if (entityResultList.Count > 0)
                {
                    // Saving happens before the next GetMaxRowVersion call, which the next request
                    // depends on.
                    this.InsertOrUpdateObjects(entityResultList);
                }

                // Reset to true after each successful batch, so a run that completes all passes
                // ends with IsSuccess true.
                syncResult.IsSuccess = true;
            } while (syncNext);

            return syncResult;
        }

        /// <summary>
        /// Returns the row version of the last successfully copied data.
        /// </summary>
        /// <returns></returns>
        protected override long GetMaxRowVersion()
        {
            using (var db = new System.Data.SqlClient.SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Parameterless and shared with the other sync services, so the returned value is
                // not specific to BusinessPartnerType.
                return db.QueryFirstOrDefault<long>("ReplicationMaxRowVersion", commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<BusinessPartnerType> objects)
        {
            SyncLogManager.Info($"SyncBusinessPartnerType.SaveDatabase =>");
            syncResult.Message?.AppendLine($"SyncBusinessPartnerType.SaveDatabase =>");

            using (var db = new System.Data.SqlClient.SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One stored procedure call per item on a single connection with no transaction;
                // an error leaves the earlier items saved and propagates to Syncronize.
                foreach (var item in objects)
                {
                    db.Execute("spBusinessPartnerTypeInsertOrUpdate", item);
                }
                SyncLogManager.Info($"Added or updated BusinessPartnerType count: {objects.ToList().Count()}");
                // The entire batch is serialized into the result message along with the count
                // logged above.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
