/*
 * Holds one shared integer constant, 1000, for other code to read as a default limit.
 */
using FluentScheduler;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Model.Auth;
using Pill.POS.Sync.Logics.Services;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Pill.POS.Sync.MainForms
{
    /// <summary>
    /// The program's window: starts the scheduler (the restore run in restore mode), registers the till's
    /// credentials, switches restore mode for the next start and runs the MXIK check.
    /// </summary>
    public class SyncInfoForm : Form
    {
        /// <summary>
        /// The worker thread that runs Check and the UI code that shows the counters both use this
        /// one instance.
        /// </summary>
        private readonly MxikSycerViewModel mxik = new MxikSycerViewModel();
        internal TextBox sapCodeTextBox, userNameTextBox, passwordTextBox;
        private Button registerButton, mxikButton;
        private CheckBox restoreModeCheckBox;
        private Label mxikLabel;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so its handler can set the label directly
        /// while a check runs elsewhere.
        /// </summary>
        private Timer mxikTimer;

        public SyncInfoForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = "Pill POS Sync";
            ClientSize = new Size(420, 300);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            var credentialsGroup = new GroupBox { Text = "Учетная запись", Location = new Point(10, 10), Size = new Size(400, 140) };
            credentialsGroup.Controls.Add(new Label { Text = "SAP код:", Location = new Point(10, 25), AutoSize = true });
            credentialsGroup.Controls.Add(sapCodeTextBox = new TextBox { Location = new Point(130, 22), Width = 250 });
            credentialsGroup.Controls.Add(new Label { Text = "Пользователь:", Location = new Point(10, 53), AutoSize = true });
            credentialsGroup.Controls.Add(userNameTextBox = new TextBox { Location = new Point(130, 50), Width = 250 });
            credentialsGroup.Controls.Add(new Label { Text = "Пароль:", Location = new Point(10, 81), AutoSize = true });
            credentialsGroup.Controls.Add(passwordTextBox = new TextBox { Location = new Point(130, 78), Width = 250, PasswordChar = '*' });
            credentialsGroup.Controls.Add(registerButton = new Button { Text = "Зарегистрировать", Location = new Point(230, 106), Width = 150 });
            registerButton.Click += (s, e) => RegisterCredentials();

            restoreModeCheckBox = new CheckBox { Text = "Режим восстановления (после перезапуска)", Location = new Point(20, 160), AutoSize = true, Checked = AppSettings.RestoreMode };
            restoreModeCheckBox.CheckedChanged += (s, e) => AppSettings.SaveRestoreMode(restoreModeCheckBox.Checked);

            var mxikGroup = new GroupBox { Text = "Проверка МХИК", Location = new Point(10, 190), Size = new Size(400, 100) };
            mxikGroup.Controls.Add(mxikLabel = new Label { Location = new Point(10, 22), Size = new Size(380, 40) });
            mxikGroup.Controls.Add(mxikButton = new Button { Text = "Проверить МХИК", Location = new Point(230, 66), Width = 150 });
            mxikButton.Click += (s, e) => CheckMxik();
            mxikTimer = new Timer { Interval = 500 };
            mxikTimer.Tick += (s, e) => ShowMxik();

            Controls.AddRange(new Control[] { credentialsGroup, restoreModeCheckBox, mxikGroup });
            ShowMxik();
        }

        /// <summary>
        /// A failed credential read only raises a notification; the scheduler below is started
        /// either way.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                var credentials = new CredentialsService().GetCredentials();
                sapCodeTextBox.Text = credentials.SapCode;
                userNameTextBox.Text = credentials.Username;
            }
            catch (Exception ex)
            {
                NotificationHelper.ShowErrorNotification(ExceptionHelper.GetErrorMessage(ex));
            }

            // RestoreMode is read here, once, through CreateRegistry; changing the check box later
            // does not swap the running registry.
            JobManager.Initialize(CreateRegistry());
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops the scheduler first so no job is started after the window has closed.
            JobManager.Stop();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The restore run in restore mode, otherwise the main sync.
        /// </summary>
        internal static Registry CreateRegistry() => AppSettings.RestoreMode ? (Registry)new RestoreRegistry() : new JobRegistry();

        /// <summary>
        /// Registers the entered credentials at head office and, when it accepts them, stores them. Nothing is
        /// sent while a field is empty.
        /// </summary>
        internal bool RegisterCredentials()
        {
            // All three fields must hold non-blank text. Only the SAP code and user name are
            // trimmed later; the password is sent exactly as typed.
            if (string.IsNullOrWhiteSpace(sapCodeTextBox.Text) || string.IsNullOrWhiteSpace(userNameTextBox.Text) || string.IsNullOrWhiteSpace(passwordTextBox.Text))
            {
                NotificationHelper.ShowErrorNotification("Заполните SAP код, пользователя и пароль.");
                return false;
            }

            var credentials = new Credentials
            {
                SapCode = sapCodeTextBox.Text.Trim(),
                Username = userNameTextBox.Text.Trim(),
                Password = passwordTextBox.Text,
                HardwareId = HardwareGenerator.GetHardwareId(),
                AppVersion = Program.ProductVersion
            };
            try
            {
                // Both a non-success status and a thrown exception return false, and neither saves
                // anything.
                var response = AuthenticationService.Register(credentials);
                if (!response.IsSuccessStatusCode)
                {
                    NotificationHelper.ShowErrorNotification($"Регистрация не удалась: {response.StatusCode}");
                    return false;
                }

                // Credentials are saved only after the server has accepted them.
                new CredentialsService().SaveCredentials(credentials);
                NotificationHelper.ShowSuccessNotification("Учетная запись зарегистрирована.");
                return true;
            }
            catch (Exception ex)
            {
                NotificationHelper.ShowErrorNotification(ExceptionHelper.GetErrorMessage(ex));
                return false;
            }
        }

        private void CheckMxik()
        {
            // The button is disabled so a second check cannot start while one is running. The
            // timer keeps the label current during the check.
            mxikButton.Enabled = false;
            mxikTimer.Start();
            // The continuation runs on the UI synchronization context captured here. It must,
            // because it touches controls. It runs whether Check finished or failed.
            Task.Run(() => mxik.Check()).ContinueWith(task =>
            {
                mxikTimer.Stop();
                mxikButton.Enabled = true;
                ShowMxik();
                // task.Exception is an AggregateException; its InnerException holds the failure
                // itself.
                if (task.Exception != null)
                    NotificationHelper.ShowErrorNotification(ExceptionHelper.GetErrorMessage(task.Exception.InnerException));
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ShowMxik()
        {
            // The date uses a two-digit day and month, a four-digit year and 24-hour time. With no
            // check done yet, the fixed fallback text is shown instead.
            mxikLabel.Text = $"Проверено: {mxik.CheckCounter}   Обновлено: {mxik.UpdatedCount}   Выполнено: {mxik.ProcessCount}%\r\n" +
                             $"Последняя проверка: {(mxik.LastCheckDate.HasValue ? mxik.LastCheckDate.Value.ToString("dd.MM.yyyy HH:mm") : "нет")}";
        }
    }
}
