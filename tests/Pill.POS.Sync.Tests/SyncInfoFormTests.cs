/*
 * Drives the settings window's code directly, without showing the window. RegisterCredentials is
 * expected to refuse while the password is a single space and to succeed once valid values are
 * typed. CreateRegistry is expected to pick the job registry from AppSettings.RestoreMode. Both
 * tests change process-wide AppSettings values and put them back in finally blocks, so later tests
 * in the shared collection see the configured values.
 */
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Model.Auth;
using Pill.POS.Sync.Logics.Services;
using Pill.POS.Sync.MainForms;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class SyncInfoFormTests
    {
        private readonly StandIns standIns;

        public SyncInfoFormTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void CredentialsAreSentOnlyWhenEveryFieldIsFilled()
        {
            // The test looks for sent registrations in registrations.json, inside the head office
            // folder under Store.
            var registrations = Path.Combine(standIns.Store, "headoffice", "registrations.json");
            using (var form = new SyncInfoForm())
            {
                form.sapCodeTextBox.Text = "B777";
                form.userNameTextBox.Text = "kassa";
                form.passwordTextBox.Text = " ";

                Assert.False(form.RegisterCredentials());
                // Passes when no registration file exists yet, or when the file holds no B777
                // entry.
                Assert.False(File.Exists(registrations) && File.ReadAllText(registrations).Contains("B777"));

                form.sapCodeTextBox.Text = StandIns.SapCode;
                form.passwordTextBox.Text = "secret";

                Assert.True(form.RegisterCredentials());
                Assert.Contains(StandIns.SapCode, File.ReadAllText(registrations));
                Assert.Equal("kassa", new CredentialsService().GetCredentials().Username);

                // Head office unreachable: a failed response, not an exception.
                var address = AppSettings.APIClientAddress;
                try
                {
                    // Port 1 on the local machine is expected to have no listener, so the request
                    // cannot connect. The assertions expect a false result here, not an exception.
                    AppSettings.APIClientAddress = "http://127.0.0.1:1";
                    Assert.False(AuthenticationService.Register(new Credentials { SapCode = StandIns.SapCode, Password = "secret" }).IsSuccessStatusCode);
                    Assert.False(form.RegisterCredentials());
                }
                finally
                {
                    // Putting the address back keeps later tests pointed at the running head
                    // office process.
                    AppSettings.APIClientAddress = address;
                }
            }
        }

        [Fact]
        public void TheWindowStartsTheRegistryThatRestoreModeSelects()
        {
            try
            {
                // The finally block resets RestoreMode to false even when an assertion throws.
                AppSettings.RestoreMode = true;
                Assert.IsType<RestoreRegistry>(SyncInfoForm.CreateRegistry());
                AppSettings.RestoreMode = false;
                var registry = SyncInfoForm.CreateRegistry();
                Assert.IsType<JobRegistry>(registry);
                // The main sync runs every SyncInterval minutes (App.config of the tests: 20).
                Assert.Equal(TimeSpan.FromMinutes(20), registry.Schedules.Single().Interval);
            }
            finally
            {
                AppSettings.RestoreMode = false;
            }
        }
    }
}
