/*
 * Copies BusinessPartner records from the remote API into the local SQL Server database in batches
 * of up to 1000 and flags the partner matching the configured credentials. Syncronize names the
 * shared syncResult and runs InternalGet, which repeatedly reads the local max row version,
 * requests records from it and saves them until the API returns an empty list. Before saving, each
 * record's SapCode is compared with the SapCode from CredentialsService to set IsCurrent.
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
    public class BusinessPartnerService : BaseSyncService<BusinessPartner>
    {
        public BusinessPartnerService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = nameof(BusinessPartnerService);

                // An HTTP failure inside InternalGet is thrown as an exception and caught below,
                // so the caller always receives syncResult with IsSuccess false instead of an
                // exception.
                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("SyncBusinessPartner.Syncronize => " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("SyncBusinessPartner.Syncronize => " + ExceptionHelper.GetErrorMessage(e));

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            // inside do-while until nothing remains to download
            bool syncNext;
            do
            {
                // Queried fresh for each pass; an empty database gives the long default 0, so the
                // first request is "...RowVersion=0&getCount=1000".
                var maxRowVersion = this.GetMaxRowVersion();
                var response = GetRequestToApi("Organization/GetBusinessPartnerListWithRowVersion?RowVersion=" +
                                               maxRowVersion.ToString() + "&getCount=1000");

                // if there is an error then we need to got out from this service method.
                if (!response.IsSuccessStatusCode)
                {
                    var message = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("SyncBusinessPartner.InternalTake => " +
                                                   $"StatusCode:{response.StatusCode}" + " Message:" + message);
                    throw new Exception("SyncBusinessPartner.InternalTake => " + $"StatusCode:{response.StatusCode}" +
                                        " Message:" + message);
                }

                // If server has data for BusinessPartner then we need to serialize it.
                var entityResultList =
                    JsonConvert.DeserializeObject<List<BusinessPartner>>(response.Content.ReadAsStringAsync().Result);
                // Another request follows any non-empty batch, so the last call made is the one
                // that comes back empty.
                syncNext = entityResultList.Count > 0;
                SyncLogManager.Info($"SyncBusinessPartner.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                    $" ItemCount:{entityResultList.Count}");
                syncResult.Message?.AppendLine($"SyncBusinessPartner.InternalGet => MaxRowVersion:{maxRowVersion}" +
                                               $" ItemCount:{entityResultList.Count}");

                // We already know there is a data in that point. We need to do something for db transaction.
                if (entityResultList.Count > 0)
                {
                    // Items are written before the next row version is read, so the next request
                    // depends on these rows.
                    this.InsertOrUpdateObjects(entityResultList);
                }

                // Marks only this batch as successful; a failure in a later pass throws and
                // Syncronize sets it back to false.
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
                // Same parameterless procedure as the Address and BusinessPartnerType services, so
                // all three start from one shared value.
                return db.QueryFirstOrDefault<long>("ReplicationMaxRowVersion", commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<BusinessPartner> objects)
        {
            SyncLogManager.Info($"SyncBusinessPartner.SaveDatabase =>");
            syncResult.Message?.AppendLine($"SyncBusinessPartner.SaveDatabase =>");

            // Fetched once per batch and upper-cased so the comparison below ignores case.
            var SapCode = (new CredentialsService()).GetCredentials().SapCode.ToUpper();

            using (var db = new System.Data.SqlClient.SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // Example: credentials "ab12" and item "AB12" both become "AB12", so IsCurrent
                    // is set; non-matching items keep the IsCurrent value they were deserialized
                    // with. A null item SapCode throws here and aborts the batch.
                    if (item.SapCode.ToUpper() == SapCode)
                    {
                        item.IsCurrent = true;
                    }
                    // Executed per item without a transaction; items processed before an error
                    // remain written.
                    db.Execute("spBusinessPartnerInsertOrUpdate", item);
                }
                SyncLogManager.Info($"Added or updated BusinessPartner count: {objects.ToList().Count()}");
                // Appends the full batch, including the IsCurrent flags just set, to the result
                // message.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
