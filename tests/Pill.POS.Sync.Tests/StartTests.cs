/*
 * Checks the start-up work done against the till database. DataBaseUpdater is expected to apply
 * its updates once and change nothing on a second run. Credentials saved through
 * CredentialsService are expected to read back in plain form while the stored password differs.
 * The update test first rebuilds the state the updates look for: BP3000 and NONE models, and an
 * nvarchar Password column with plain pins. It then checks that the three updates report pending
 * work, runs the updater, inspects schema and data, and checks that each update now reports
 * nothing to do.
 */
using Dapper;
using Pill.POS.Sync.DataBaseUpdates;
using Pill.POS.Sync.DataBaseUpdates.Updates;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Services;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class StartTests
    {
        private readonly StandIns standIns;

        public StartTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void DatabaseUpdatesApplyOnceAndAreSkippedTheSecondTime()
        {
            // Uses the program's own connection string, so it reads the same database the updater
            // writes.
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Only FP700 is expected to remain after the update; BP3000 and NONE are the rows
                // it removes.
                connection.Execute("INSERT INTO EposModels (Code, Name) VALUES ('BP3000', 'old'), ('NONE', 'none'), ('FP700', 'kept')");
                // A till whose device passwords are not yet encrypted: the column is still nvarchar.
                connection.Execute("DELETE FROM HardwareDevices; ALTER TABLE HardwareDevices ALTER COLUMN Password nvarchar(200)");
                connection.Execute("INSERT INTO HardwareDevices (DeviceType, Password) VALUES ('Acceptor', 'pin1'), ('Printer', 'pin2')");
                // Each update must report pending work before the run, or the later false results
                // would prove nothing.
                Assert.True(new CryptPasswordUpdate().ShouldUpdate());
                Assert.True(new RemoveBP3000Update().ShouldUpdate());
                Assert.True(new PosUserName30Update().ShouldUpdate());

                DataBaseUpdater.Update();

                Assert.Equal(new[] { "FP700" }, connection.Query<string>("SELECT Code FROM EposModels"));
                // The UserName column's maximum length is expected to be 30 after the run.
                Assert.Equal(30, connection.QueryFirst<int>("SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'PosUsers' AND COLUMN_NAME = 'UserName'"));
                // Both profit columns are expected to exist once the updater has run, and the
                // count is checked again after the second run.
                Assert.Equal(2, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME IN ('FirstProfit', 'SecondProfit')"));
                Assert.Equal(1, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Goods' AND COLUMN_NAME = 'WeightScaleCode'"));
                Assert.False(new RemoveBP3000Update().ShouldUpdate());
                Assert.False(new PosUserName30Update().ShouldUpdate());
                Assert.False(new CryptPasswordUpdate().ShouldUpdate());
                // Only the Acceptor's password is encrypted, once.
                Assert.NotEqual("pin1", connection.QueryFirst<string>("SELECT Password FROM HardwareDevices WHERE DeviceType = 'Acceptor'"));
                // Decrypting the Acceptor value and reading the Printer value as stored must give
                // back both original pins.
                Assert.Equal(new[] { "pin1", "pin2" }, DevicePasswords(connection));

                // A second run must leave the passwords as they are; an Acceptor pin encrypted
                // twice would no longer decrypt to pin1.
                DataBaseUpdater.Update();

                Assert.Equal(new[] { "pin1", "pin2" }, DevicePasswords(connection));

                Assert.Equal(2, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME IN ('FirstProfit', 'SecondProfit')"));
            }
        }

        /// <summary>
        /// Rows come back in Id order. Only Acceptor passwords are decrypted, and every other
        /// device's password is returned as stored.
        /// </summary>
        private static string[] DevicePasswords(SqlConnection connection) =>
            connection.Query<(string Type, string Password)>("SELECT DeviceType, Password FROM HardwareDevices ORDER BY Id")
                .Select(d => d.Type == "Acceptor" ? Logics.Helpers.Crypt.DecryptString(d.Password) : d.Password).ToArray();

        [Fact]
        public void CredentialsAreStoredEncryptedAndReadBackWithThisMachinesHardwareId()
        {
            standIns.RegisterTill();

            var credentials = new CredentialsService().GetCredentials();

            Assert.Equal(StandIns.SapCode, credentials.SapCode);
            Assert.Equal("kassa", credentials.Username);
            Assert.Equal("secret", credentials.Password);
            // The hardware id read back must match this machine's type-1 id from HardwareIDHelper.
            Assert.Equal(Logics.Helpers.HardwareIDHelper.GetHardwareId_Type1(), credentials.HardwareId);
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                Assert.NotEqual("secret", connection.QueryFirst<string>("SELECT Password FROM credentials"));
        }
    }
}
