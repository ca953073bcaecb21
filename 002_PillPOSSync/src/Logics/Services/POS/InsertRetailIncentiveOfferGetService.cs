/*
 * Saves one "get" part of a retail incentive offer and then each of its product groups.
 * InsertOrUpdateObjects writes this object through a stored procedure first and then hands every
 * item of RetailIncentiveOfferGetProductGroupList to
 * InsertRetailIncentiveOfferGetProductGroupService. That service in turn saves each group's
 * products. Any failure below is rewrapped here with the same prefix text.
 */
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.POS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class InsertRetailIncentiveOfferGetService : IBaseRetailIncentiveService<RetailIncentiveOfferGet>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertOrUpdateObjects(RetailIncentiveOfferGet item)
        {
            try
            {
                // The parent row goes in before its groups, so a failed parent save skips all the
                // groups.
                InternalExecuteObject(item);
                InternalInsertOrUpdateProductGroup(item.RetailIncentiveOfferGetProductGroupList);
            }
            catch (Exception x)
            {
                // Child failures arrive already wrapped with the same prefix, so a nested error
                // message shows that prefix once for each level.
                throw new Exception("##Failed Get To Local Database: " + ExceptionHelper.GetErrorMessage(x));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InternalExecuteObject(RetailIncentiveOfferGet item)
        {
            SyncLogManager.Info("Executing... Procedure_Integration_SaveRetailIncentiveOfferGet");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper takes the stored procedure parameters from the item's properties, on a
                // connection used only for this call.
                connection.Execute("[POS].[Procedure_Integration_SaveRetailIncentiveOfferGet]", item);
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInsertOrUpdateProductGroup(List<RetailIncentiveOfferGetProductGroup> objects)
        {
            // The groups are saved in list order, and the first exception stops the remaining
            // ones.
            IBaseRetailIncentiveService<RetailIncentiveOfferGetProductGroup> productGroupService = new InsertRetailIncentiveOfferGetProductGroupService();

            foreach (var item in objects)
            {
                productGroupService.InsertOrUpdateObjects(item);
            }
        }
    }
}
