/*
 * Synchronizes addresses, regions, working times, official details and business partner types
 * under the OrganizationReferences group, returning the results in call order.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Organization;
using System.Collections.Generic;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Jobs.Organizations
{
    public class OrganizationReferencesSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            // RestoreSyncJob runs OrganizationSyncJob only when every result so far succeeded, so
            // a failure in any of these also skips the business partner sync.
            return new List<SyncResult>() {
                new AddressService(token).Syncronize(SyncGroup.OrganizationReferences),
                new RegionService(token).Syncronize(SyncGroup.OrganizationReferences),
                new WorkingTimeService(token).Syncronize(SyncGroup.OrganizationReferences),
                new OfficialDetailService(token).Syncronize(SyncGroup.OrganizationReferences),
                new BusinessPartnerTypeService(token).Syncronize(SyncGroup.OrganizationReferences),
            };
        }
    }
}
