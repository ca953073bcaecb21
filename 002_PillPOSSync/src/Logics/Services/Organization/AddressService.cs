/*
 * Copies Address records from the remote API into the local SQL Server database in batches.
 * Syncronize tags the shared syncResult with the group and service name, then InternalGet loops:
 * it reads the local max row version, requests up to 1000 records from it, saves any returned, and
 * repeats until a batch is empty. API errors are thrown and turned into a failed syncResult by
 * Syncronize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Organization;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.Organization
{
    public class AddressService : BaseSyncService<Address>
    {
        public AddressService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = nameof(AddressService);

                // Any exception from InternalGet, including the one raised for a non-success
                // status, ends in the catch below, so failure is reported through the returned
                // SyncResult.
                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("SyncAddress.Syncronize => " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("SyncAddress.Syncronize => " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            // inside do-while until nothing remains to download
            bool syncNext;
            do
            {
                // Re-read on every pass, so each request starts from what the database reports
                // after the previous batch was saved; with no row QueryFirstOrDefault yields 0,
                // giving "...rowVersion=0&getCount=1000".
                var maxRowVersion = this.GetMaxRowVersion();
                var response = GetRequestToApi("Organization/GetAddressListWithRowVersion?rowVersion=" +
                                               maxRowVersion.ToString() + "&getCount=1000");

                // if there is an error then we need to got out from this service method.
                if (!response.IsSuccessStatusCode)
                {
                    var message = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("SyncAddress.InternalTake => " + $"StatusCode:{response.StatusCode}" +
                                                   " Message:" + message);
                    throw new Exception("SyncAddress.InternalTake => " + $"StatusCode:{response.StatusCode}" +
                                        " Message:" + message);
                }

                // If server has data for Address then we need to serialize it.
                var entityResultList =
                    JsonConvert.DeserializeObject<List<Address>>(response.Content.ReadAsStringAsync().Result);
                // The loop ends only when the API returns an empty list; a full batch of 1000 and
                // a partial batch of 3 both lead to another request.
                syncNext = entityResultList.Count > 0;
                SyncLogManager.Info($"SyncAddress.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                    $" ItemCount:{entityResultList.Count}");
                syncResult.Message?.AppendLine($"SyncAddress.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                               $" ItemCount:{entityResultList.Count}");

                // We already know there is a data in that point. We need to do something for db transaction.
                if (entityResultList.Count > 0)
                {
                    this.InsertOrUpdateObjects(entityResultList);
                }

                // Set after each successful batch; a later failing batch sets it back to false
                // before throwing, while rows saved in earlier passes stay written.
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
                // The procedure takes no parameters, so the value does not depend on the entity
                // being synced; the other services here call the same procedure.
                return db.QueryFirstOrDefault<long>("ReplicationMaxRowVersion", commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Address> objects)
        {
            SyncLogManager.Info($"SyncAddress.SaveDatabase =>");
            syncResult.Message?.AppendLine($"SyncAddress.SaveDatabase =>");

            using (var db = new System.Data.SqlClient.SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One Execute per item on one connection with no transaction, so an error midway
                // leaves earlier items written and propagates to Syncronize.
                foreach (var item in objects)
                {
                    db.Execute("spAddressInsertOrUpdate", item);
                }

                SyncLogManager.Info($"Added or updated address count: {objects.ToList().Count}");
                // The whole batch is serialized into the result message.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
