/*
 * Runs twelve reference synchronization services, one after another, each built from the shared
 * token and tagged with the References group, and returns all their results in call order.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.References;
using System.Collections.Generic;

using System.Net.Http;

namespace Pill.POS.Sync.Logics.Jobs.References
{
    public class ReferencesSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            // No call checks the previous result, so a failed service still lets later ones run;
            // RestoreSyncJob only looks at these results after the price sales type sync has also
            // run.
            return new List<SyncResult>()
            {
                new SyncCountryService(token).Syncronize(SyncGroup.References),
                new SyncProductBrandService(token).Syncronize(SyncGroup.References),
                new SyncProductCategoryService(token).Syncronize(SyncGroup.References),
                new SyncProductFactoryService(token).Syncronize(SyncGroup.References),
                new SyncProductFormService(token).Syncronize(SyncGroup.References),
                new SyncProductGroupService(token).Syncronize(SyncGroup.References),
                new SyncProductInternationalNameService(token).Syncronize(SyncGroup.References),
                new SyncProductPharmachologicEffectService(token).Syncronize(SyncGroup.References),
                new SyncProductReceiptTypeService(token).Syncronize(SyncGroup.References),
                new SyncProductSavingTemperatureService(token).Syncronize(SyncGroup.References),
                new SyncProductUnitService(token).Syncronize(SyncGroup.References),
                new SyncProductUsingTypeService(token).Syncronize(SyncGroup.References),
            };
        }
    }
}
