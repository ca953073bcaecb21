/*
 * Runs one Dapper query against the till database and replaces Items with its rows: one row per
 * batch and pack class code whose stock is above zero. Rest is the sum of QuantityIn minus
 * QuantityOut over the batch's operations, with nulls taken as zero. For example, in 10 and out 3,
 * then out 7, gives 0, so that batch is left out.
 */
using Dapper;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Pill.POS.Sync.MaxiSyncer
{
    /// <summary>
    /// Loads the stock left per product batch from the till database, with each product pack's class code.
    /// </summary>
    public class BatchRestSerivce
    {
        /// <summary>
        /// Empty until LoadItems runs; each call replaces the whole list.
        /// </summary>
        public IEnumerable<ProductBatchRestModel> Items { get; private set; } = new List<ProductBatchRestModel>();

        public void LoadItems()
        {
            using (var connection = new SqlConnection(Logics.Managers.DatabaseConnectionManager.GetConnectionString()))
            {
                // The inner join drops batches that have no operations. The left join keeps
                // batches whose product has no pack, with a null class code.
                Items = connection.Query<ProductBatchRestModel>(@"SELECT b.ProductBatchGuid, b.ProductBatchCode, b.ProductGuid, b.PosStoreGuid AS POSStoreGuid,
                        SUM(ISNULL(o.QuantityIn, 0) - ISNULL(o.QuantityOut, 0)) AS Rest, p.ProductClassCodeOFD
                    FROM ProductBatch b
                    JOIN Batch.BatchOperation o ON o.ProductBatchGuid = b.ProductBatchGuid
                    LEFT JOIN ProductPack p ON p.ProductGuid = b.ProductGuid
                    GROUP BY b.ProductBatchGuid, b.ProductBatchCode, b.ProductGuid, b.PosStoreGuid, p.ProductClassCodeOFD
                    HAVING SUM(ISNULL(o.QuantityIn, 0) - ISNULL(o.QuantityOut, 0)) > 0").ToList();
            }
        }
    }
}
