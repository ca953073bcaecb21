using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Services;
using Pill.POS.Sync.MainForms;
using System.IO;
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
            var registrations = Path.Combine(standIns.Store, "headoffice", "registrations.json");
            using (var form = new SyncInfoForm())
            {
                form.sapCodeTextBox.Text = "B777";
                form.userNameTextBox.Text = "kassa";
                form.passwordTextBox.Text = " ";

                Assert.False(form.RegisterCredentials());
                Assert.False(File.Exists(registrations) && File.ReadAllText(registrations).Contains("B777"));

                form.sapCodeTextBox.Text = StandIns.SapCode;
                form.passwordTextBox.Text = "secret";

                Assert.True(form.RegisterCredentials());
                Assert.Contains(StandIns.SapCode, File.ReadAllText(registrations));
                Assert.Equal("kassa", new CredentialsService().GetCredentials().Username);
            }
        }

        [Fact]
        public void TheWindowStartsTheRegistryThatRestoreModeSelects()
        {
            try
            {
                AppSettings.RestoreMode = true;
                Assert.IsType<RestoreRegistry>(SyncInfoForm.CreateRegistry());
                AppSettings.RestoreMode = false;
                Assert.IsType<JobRegistry>(SyncInfoForm.CreateRegistry());
            }
            finally
            {
                AppSettings.RestoreMode = false;
            }
        }
    }
}
