/*
 * Adds the money columns FirstProfit and SecondProfit to ReferentPriceTable when the table exists
 * and the column is missing.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class ReferentPriceTableUpdate : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Each column has its own table and column check. The batch adds only the columns
                // that are absent and does nothing when the table is missing, so running it again
                // changes nothing.
                connection.Execute(@"  IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'ReferentPriceTable') = 1) BEGIN
                                        IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME = 'FirstProfit') = 0) BEGIN
                                            ALTER TABLE ReferentPriceTable ADD FirstProfit money
                                        END
                                        END IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'ReferentPriceTable') = 1) BEGIN
                                        IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME = 'SecondProfit') = 0) BEGIN
                                            ALTER TABLE ReferentPriceTable ADD SecondProfit money
                                        END
                                        END
                ");
            }
        }

        public bool ShouldUpdate()
        {
            // Always true; the guards inside the DoUpdate batch decide whether anything is
            // altered.
            return true;
        }
    }
}
