/*
 * Saves one product group of a retail incentive offer and then each of its product rows.
 * InsertOrUpdateObjects writes the group through a stored procedure first, then passes every item
 * of RetailIncentiveOfferGetProductGroupProductList to
 * InsertRetailIncentiveOfferGetProductGroupProductService. A failure in either step is rethrown as
 * a plain Exception carrying only the message text, so the caller stops at the first failing row.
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
    public class InsertRetailIncentiveOfferGetProductGroupService : IBaseRetailIncentiveService<RetailIncentiveOfferGetProductGroup>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertOrUpdateObjects(RetailIncentiveOfferGetProductGroup item)
        {
            try
            {
                // The group row is written before its products, so the products are saved only if
                // the group save succeeded.
                InternalExecuteObject(item);
                InternalInsertOrUpdateOfferGetProductGroupProduct(item.RetailIncentiveOfferGetProductGroupProductList);
            }
            catch (Exception x)
            {
                // The new exception keeps only the text from ExceptionHelper, because no inner
                // exception is passed.
                throw new Exception("##Failed Get To Local Database: " + ExceptionHelper.GetErrorMessage(x));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InternalExecuteObject(RetailIncentiveOfferGetProductGroup item)
        {
            SyncLogManager.Info("Executing... Procedure_Integration_SaveRetailIncentiveOfferGetProductGroup");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Each call opens and disposes its own connection, and Dapper maps the item's
                // properties to parameters.
                connection.Execute("[POS].[Procedure_Integration_SaveRetailIncentiveOfferGetProductGroup]", item);
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInsertOrUpdateOfferGetProductGroupProduct(List<RetailIncentiveOfferGetProductGroupProduct> objects)
        {
            // A fresh child service is created for each group. The loop below saves the products
            // one at a time, in list order.
            IBaseRetailIncentiveService<RetailIncentiveOfferGetProductGroupProduct> productGroupProductService = new InsertRetailIncentiveOfferGetProductGroupProductService();

            foreach (var item in objects)
            {
                productGroupProductService.InsertOrUpdateObjects(item);
            }
        }
    }
}
