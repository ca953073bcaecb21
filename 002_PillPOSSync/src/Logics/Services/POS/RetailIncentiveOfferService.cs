/*
 * Saves one retail incentive offer and everything nested under it. InsertOrUpdateObjects writes
 * the offer row first. It then passes each entry of RetailIncentiveOfferBuyList to
 * InsertRetailIncentiveOfferBuyService, which descends through product groups and their products.
 * Finally, each entry of RetailIncentiveOfferGetList goes to InsertRetailIncentiveOfferGetService.
 * Any failure along the way is rethrown with the offer's ID in the message.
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
    /// Retail offer service
    /// </summary>
    public class RetailIncentiveOfferService : IBaseRetailIncentiveService<RetailIncentiveOffer>
    {
        /// <summary>
        /// Insert or update retail incentive offer object
        /// </summary>
        /// <param name="item">item</param>
        public void InsertOrUpdateObjects(RetailIncentiveOffer item)
        {
            try
            {
                InternalExecuteObject(item);
                // Buy entries are processed before get entries, so an exception in any buy entry
                // means no get entry for this offer is written.
                InternalInsertOrUpdateOfferBuy(item.RetailIncentiveOfferBuyList);
                InternalInsertOrUpdateOfferGet(item.RetailIncentiveOfferGetList);
            }
            catch (Exception exception)
            {
                // Example: a failure in offer 7 produces a message starting with "Error: Insert
                // offerId:7 message:".
                throw new Exception("Error: Insert offerId:" + item.ID + " message:" + exception.GetErrorMessage());
            }
        }

        /// <summary>
        /// Insert objects internally
        /// </summary>
        /// <param name="item">item</param>
        public void InternalExecuteObject(RetailIncentiveOffer item)
        {
            SyncLogManager.Info("Start InternalExecuteObject.");
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // This opens a fresh connection for the offer row alone; the nested services open
                // their own connection for each row they write.
                sqlConnection.Execute(SqlCommands.RetailIncentiveOffer, item);
            };
        }

        /// <summary>
        /// Insert Or update offer buy
        /// </summary>
        /// <param name="objects">objects</param>
        private void InternalInsertOrUpdateOfferBuy(List<RetailIncentiveOfferBuy> objects)
        {
            IBaseRetailIncentiveService<RetailIncentiveOfferBuy> serviceOfferBuy = new InsertRetailIncentiveOfferBuyService();
            foreach (RetailIncentiveOfferBuy item in objects)
            {
                serviceOfferBuy.InsertOrUpdateObjects(item);
            }
        }

        /// <summary>
        /// Insert Or update Offer Get
        /// </summary>
        /// <param name="retailIncentiveOfferGetList">retailIncentiveOfferGetList</param>
        private void InternalInsertOrUpdateOfferGet(List<RetailIncentiveOfferGet> retailIncentiveOfferGetList)
        {
            IBaseRetailIncentiveService<RetailIncentiveOfferGet> serviceRetailIncentiveOfferGet = new InsertRetailIncentiveOfferGetService();
            // A null list throws on enumeration, and that is reported through the catch in
            // InsertOrUpdateObjects with the offer ID.
            foreach (RetailIncentiveOfferGet item in retailIncentiveOfferGetList)
            {
                serviceRetailIncentiveOfferGet.InsertOrUpdateObjects(item);
            }
        }
    }
}
