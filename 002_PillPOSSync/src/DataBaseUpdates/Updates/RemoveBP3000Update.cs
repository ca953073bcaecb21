/*
 * Deletes the EposModels rows whose Code is BP3000, BP500 or NONE. ShouldUpdate asks whether any
 * of those three codes is present, so it reports false once DoUpdate has removed them.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class RemoveBP3000Update : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // The three DELETE statements run as one batch; a code with no rows simply deletes
                // nothing.
                connection.Execute(@"
                                    DELETE FROM EposModels WHERE Code = 'BP3000'
                                    DELETE FROM EposModels WHERE Code = 'BP500'
                                    DELETE FROM EposModels WHERE Code = 'NONE'
                ");
            }
        }

        public bool ShouldUpdate()
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    // The IF always selects 1 or 0. GetValueOrDefault(false) covers a null result.
                    // An error, such as a missing EposModels table, returns false through the
                    // catch.
                    return connection.QueryFirstOrDefault<bool?>(@"IF 
                                    ( 
                                        EXISTS (SELECT * FROM EposModels WHERE Code = 'BP3000') 
                                    OR  EXISTS (SELECT * FROM EposModels WHERE Code = 'BP500') 
                                    OR  EXISTS (SELECT * FROM EposModels WHERE Code = 'NONE') 
                                    ) 
                                    SELECT 1 AS res ELSE SELECT 0 AS res").GetValueOrDefault(false);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
