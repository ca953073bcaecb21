using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.POS;
using System;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// Retail incentive offer buy product group product service
    /// </summary>
    public class InsertRetailIncentiveOfferBuyProductGroupProductService : IBaseRetailIncentiveService<RetailIncentiveOfferBuyProductGroupProduct>
    {
        /// <summary>
        /// Insert or update retail incentive offer buy product group product object
        /// </summary>
        /// <param name="item">item</param>
        public void InsertOrUpdateObjects(RetailIncentiveOfferBuyProductGroupProduct item)
        {
            // This is the leaf level of the offer tree and has no child collections.
            try
            {
                InternalExecuteObject(item);
            }
            catch (Exception exception)
            {
                // The StandardID is added to the message so a failing product can be identified.
                // Parent services wrap this exception again with their own prefixes.
                throw new Exception("Error:Insert ProductStandardID:" + item.StandardID + " message:" + exception.GetErrorMessage());
            }
        }

        /// <summary>
        /// Insert objects internally
        /// </summary>
        /// <param name="item">item</param>
        public void InternalExecuteObject(RetailIncentiveOfferBuyProductGroupProduct item)
        {
            SyncLogManager.Info("Start InternalExecuteObject.");
            // Each row opens its own connection and no transaction is used, so rows written before
            // a failure stay in the database.
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                sqlConnection.Execute(SqlCommands.RetailIncentiveOfferBuyProductGroupProduct, item);
            };
        }
    }
}
