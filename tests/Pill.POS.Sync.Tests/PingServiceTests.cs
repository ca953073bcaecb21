/*
 * Starts a second head office process whose clock is 11 minutes off and points the client address
 * at it. It then checks that the ping fails and that a main sync run stops before posting results
 * or writing minimum requirements. The address is a static setting, so it is restored and the
 * process is killed in finally even when an assertion fails.
 */
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services;
using System.Diagnostics;
using System.IO;
using Xunit;
using static Pill.POS.Sync.Tests.MainSyncJobTests;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class PingServiceTests
    {
        private readonly StandIns standIns;

        public PingServiceTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void AClockMoreThanTenMinutesOffFailsThePingAndEndsTheRunBeforeAnyOtherStep()
        {
            standIns.RegisterTill();
            // A ping against the normal fixture succeeds first, which shows that the later failure
            // comes from the clock offset.
            Assert.True(new PingService(TokenManager.GetToken()).Syncronize(SyncGroup.Ping).IsSuccess);

            var address = AppSettings.APIClientAddress;
            var store = Path.Combine(standIns.Store, "headoffice-11");
            // The offset of 11 minutes is just past the ten-minute limit, and the process uses its
            // own store folder so its posted files stay apart from the shared fixture's.
            var headOffice = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(StandIns.Root, "stubs/HeadOffice/bin/Debug/net10.0/HeadOfficeStandIn.dll")}\" --api-port 8173 --mxik-port 8174 --store \"{store}\" --clock-offset-minutes 11") { UseShellExecute = false });
            try
            {
                // No request is sent until the process listens on port 8173.
                StandIns.WaitForPort(8173);
                AppSettings.APIClientAddress = "http://127.0.0.1:8173";
                // Registers the till again, this time at the new address.
                standIns.RegisterTill();
                Sql("DELETE FROM AppMinimumRequirement");

                var result = new PingService(TokenManager.GetToken()).Syncronize(SyncGroup.Ping);
                new MainSyncJob().Execute();

                Assert.False(result.IsSuccess);
                Assert.Contains("больше 10 минут", result.Message.ToString());
                // No result folder under the new store and no AppMinimumRequirement rows means no
                // step after the ping ran.
                Assert.False(Directory.Exists(Path.Combine(store, "api_syncresult")));
                Assert.Empty(Query<long>("SELECT RowVersionValue FROM AppMinimumRequirement"));
            }
            finally
            {
                AppSettings.APIClientAddress = address;
                headOffice.Kill();
            }
        }
    }
}
