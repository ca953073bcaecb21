using Dapper;
using Pill.POS.Sync.DataBaseUpdates;
using Pill.POS.Sync.DataBaseUpdates.Updates;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Services;
using System.Data.SqlClient;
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
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute("INSERT INTO EposModels (Code, Name) VALUES ('BP3000', 'old'), ('NONE', 'none'), ('FP700', 'kept')");
                Assert.True(new RemoveBP3000Update().ShouldUpdate());
                Assert.True(new PosUserName30Update().ShouldUpdate());

                DataBaseUpdater.Update();

                Assert.Equal(new[] { "FP700" }, connection.Query<string>("SELECT Code FROM EposModels"));
                Assert.Equal(30, connection.QueryFirst<int>("SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'PosUsers' AND COLUMN_NAME = 'UserName'"));
                Assert.Equal(2, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME IN ('FirstProfit', 'SecondProfit')"));
                Assert.Equal(1, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Goods' AND COLUMN_NAME = 'WeightScaleCode'"));
                Assert.False(new RemoveBP3000Update().ShouldUpdate());
                Assert.False(new PosUserName30Update().ShouldUpdate());

                DataBaseUpdater.Update();

                Assert.Equal(2, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ReferentPriceTable' AND COLUMN_NAME IN ('FirstProfit', 'SecondProfit')"));
            }
        }

        [Fact]
        public void CredentialsAreStoredEncryptedAndReadBackWithThisMachinesHardwareId()
        {
            standIns.RegisterTill();

            var credentials = new CredentialsService().GetCredentials();

            Assert.Equal(StandIns.SapCode, credentials.SapCode);
            Assert.Equal("kassa", credentials.Username);
            Assert.Equal("secret", credentials.Password);
            Assert.Equal(Logics.Helpers.HardwareIDHelper.GetHardwareId_Type1(), credentials.HardwareId);
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                Assert.NotEqual("secret", connection.QueryFirst<string>("SELECT Password FROM credentials"));
        }
    }
}
