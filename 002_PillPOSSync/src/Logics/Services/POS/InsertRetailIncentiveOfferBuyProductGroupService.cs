/*
 * Writes one buy product group row and then each of its product rows to SQL Server through Dapper.
 * InsertOrUpdateObjects runs the group's own command first, then hands every entry of
 * RetailIncentiveOfferBuyProductGroupProductList, one at a time, to
 * InsertRetailIncentiveOfferBuyProductGroupProductService. Any failure, including one raised while
 * writing a product row, surfaces as a new Exception prefixed "Error:Insert ".
 */
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.POS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// Retail incentive offer buy product group service
    /// </summary>
    public class InsertRetailIncentiveOfferBuyProductGroupService : IBaseRetailIncentiveService<RetailIncentiveOfferBuyProductGroup>
    {
        /// <summary>
        /// Insert or update retail incentive offer buy product group object
        /// </summary>
        /// <param name="item">item</param>
        public void InsertOrUpdateObjects(RetailIncentiveOfferBuyProductGroup item)
        {
            try
            {
                // The group statement completes before any product row is sent, so product rows
                // are written only after their group's command has run.
                InternalExecuteObject(item);
                InternalInsertOrUpdateOfferBuyProductGroupProduct(item.RetailIncentiveOfferBuyProductGroupProductList);
            }
            catch (Exception exception)
            {
                // The new exception carries only the message text; the caught exception is not
                // attached as its inner exception.
                throw new Exception("Error:Insert " + exception.GetErrorMessage());
            }
        }

        /// <summary>
        /// Insert objects internally
        /// </summary>
        /// <param name="item">item</param>
        public void InternalExecuteObject(RetailIncentiveOfferBuyProductGroup item)
        {
            SyncLogManager.Info("Start InternalExecuteObject.");
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper fills the command's parameters from the properties of item.
                sqlConnection.Execute(SqlCommands.RetailIncentiveOfferBuyProductGroup, item);
            };
        }

        /// <summary>
        /// Insert Or update product service
        /// </summary>
        /// <param name="objects">objects</param>
        private void InternalInsertOrUpdateOfferBuyProductGroupProduct(List<RetailIncentiveOfferBuyProductGroupProduct> objects)
        {
            IBaseRetailIncentiveService<RetailIncentiveOfferBuyProductGroupProduct> serviceProduct = new InsertRetailIncentiveOfferBuyProductGroupProductService();
            // A null list makes this foreach throw, and InsertOrUpdateObjects turns that into its
            // own error; an empty list writes nothing.
            foreach (RetailIncentiveOfferBuyProductGroupProduct item in objects)
            {
                serviceProduct.InsertOrUpdateObjects(item);
            }
        }
    }
}
