/*
 * Adds a varchar(20) WeightScaleCode column to the Goods table if the table exists and does not
 * yet have that column.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class TasnifPackageCode : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // The existence checks make the batch do nothing when Goods is missing or the
                // column is already there, so it can run repeatedly.
                connection.Execute(@" 
                                            IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Goods') = 1) BEGIN
                                                IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Goods' AND COLUMN_NAME = 'WeightScaleCode') = 0) BEGIN      
		                                            ALTER TABLE Goods ADD WeightScaleCode varchar(20)
                                                END
                                            END
                ");
            }
        }

        public bool ShouldUpdate()
        {
            // Always true, leaving the decision to the checks inside the DoUpdate batch.
            return true;
        }
    }
}
