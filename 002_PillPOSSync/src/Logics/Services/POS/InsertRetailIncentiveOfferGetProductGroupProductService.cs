using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.POS;
using System;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// Retail incentive offer get product group product service
    /// </summary>
    public class InsertRetailIncentiveOfferGetProductGroupProductService : IBaseRetailIncentiveService<RetailIncentiveOfferGetProductGroupProduct>
    {
        /// <summary>
        /// Insert or update retail incentive offer Get product group product object
        /// </summary>
        /// <param name="item">item</param>
        public void InsertOrUpdateObjects(RetailIncentiveOfferGetProductGroupProduct item)
        {
            // This is the leaf level under get product groups and has no child collections.
            try
            {
                InternalExecuteObject(item);
            }
            catch (Exception exception)
            {
                // The StandardID identifies the failing product. Parent services wrap this message
                // again.
                throw new Exception("Error:Insert ProductStandardID:" + item.StandardID + " message:" + exception.GetErrorMessage());
            }
        }

        /// <summary>
        /// Insert objects internally
        /// </summary>
        /// <param name="item">item</param>
        public void InternalExecuteObject(RetailIncentiveOfferGetProductGroupProduct item)
        {
            SyncLogManager.Info("Start InternalExecuteObject.");
            // This uses its own connection with no transaction, so earlier rows in the same offer
            // are not rolled back when this insert fails.
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                sqlConnection.Execute(SqlCommands.RetailIncentiveOfferGetProductGroupProduct, item);
            };
        }
    }
}
