/*
 * Persists one retail incentive offer buy row and then its product groups. After the buy row's
 * command runs, every entry of RetailIncentiveOfferBuyProductGroupList goes to
 * InsertRetailIncentiveOfferBuyProductGroupService, which writes the group and then its products,
 * so one call here cascades two levels down. Any exception from this chain is rethrown as a new
 * Exception starting with "Error: Insert ".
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
    /// Retail Incentive Offer Buy service
    /// </summary>
    public class InsertRetailIncentiveOfferBuyService : IBaseRetailIncentiveService<RetailIncentiveOfferBuy>
    {
        /// <summary>
        /// Insert or update retail incentive offer buy object
        /// </summary>
        /// <param name="item">item</param>
        public void InsertOrUpdateObjects(RetailIncentiveOfferBuy item)
        {
            try
            {
                InternalExecuteObject(item);
                // Groups are written only after the buy row's statement has completed, and a
                // failure in one group stops the remaining groups in the list.
                InternalInsertOrUpdateProductGroup(item.RetailIncentiveOfferBuyProductGroupList);
            }
            catch (Exception exception)
            {
                throw new Exception("Error: Insert " + exception.GetErrorMessage());
            }
        }

        /// <summary>
        /// Insert objects internally
        /// </summary>
        /// <param name="item">item</param>
        public void InternalExecuteObject(RetailIncentiveOfferBuy item)
        {
            SyncLogManager.Info("Start InternalExecuteObject.");
            // Each call opens a separate connection, so the buy row and its group rows are not
            // sent on one shared connection.
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                sqlConnection.Execute(SqlCommands.RetailIncentiveOfferBuy, item);
            };
        }

        /// <summary>
        /// Insert Or update product group 
        /// </summary>
        /// <param name="objects">objects</param>
        private void InternalInsertOrUpdateProductGroup(List<RetailIncentiveOfferBuyProductGroup> objects)
        {
            IBaseRetailIncentiveService<RetailIncentiveOfferBuyProductGroup> serviceProductGroup = new InsertRetailIncentiveOfferBuyProductGroupService();
            foreach(RetailIncentiveOfferBuyProductGroup item in objects)
            {
                serviceProductGroup.InsertOrUpdateObjects(item);
            }
        }
    }
}
