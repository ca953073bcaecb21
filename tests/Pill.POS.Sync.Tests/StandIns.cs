/*
 * Runs two helper processes with dotnet from the built solution and waits until each of their
 * three ports accepts TCP connections. Only then does it load the program's settings. xUnit
 * creates one instance for the collection and disposes it after the collection's last test, which
 * kills both processes and deletes the Store folder. Store gets a new Guid per instance, so the
 * database file and the files head office writes never mix with another run. Tests call
 * RegisterTill before asking TokenManager for a token.
 */
using Pill.POS.Sync.Logics.Model.Auth;
using Pill.POS.Sync.Logics.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// Starts the database stand-in (port 14331, a new database from 002_PillPOSSync/Database) and the head
    /// office / MXIK stand-in (ports 8171 and 8188) for the tests of the "StandIns" collection, as App.config
    /// of this project points the program at them.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        public const string SapCode = "A001";
        /// <summary>
        /// Computed once, when the type is first used, by walking up from the test binaries to the
        /// folder that holds Pill.POS.Sync.sln.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Store = Path.Combine(Path.GetTempPath(), "pos-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process database, headOffice;

        public StandIns()
        {
            // The folder must exist before the database process is told to create pos.db inside
            // it.
            Directory.CreateDirectory(Store);
            database = Start("stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll",
                $"--port 14331 --db \"{Path.Combine(Store, "pos.db")}\" --schema \"{Path.Combine(Root, "002_PillPOSSync", "Database")}\"");
            headOffice = Start("stubs/HeadOffice/bin/Debug/net10.0/HeadOfficeStandIn.dll",
                $"--api-port 8171 --mxik-port 8188 --store \"{Path.Combine(Store, "headoffice")}\"");
            // Both processes start before any waiting, so they come up side by side. Settings load
            // only after all three ports answer.
            WaitForPort(14331);
            WaitForPort(8171);
            WaitForPort(8188);
            AppSettings.LoadSettings();
        }

        /// <summary>
        /// Registers the till at head office and stores its credentials, as the main window does.
        /// </summary>
        public void RegisterTill()
        {
            var credentials = new Credentials { SapCode = SapCode, Username = "kassa", Password = "secret", HardwareId = Logics.Helpers.HardwareGenerator.GetHardwareId() };
            // Registration must return a success status before the credentials are saved locally,
            // otherwise the test stops here.
            Assert.True(AuthenticationService.Register(credentials).IsSuccessStatusCode);
            new CredentialsService().SaveCredentials(credentials);
        }

        public void Dispose()
        {
            foreach (var process in new[] { database, headOffice })
                if (!process.HasExited)
                    process.Kill();
            // An IOException while deleting the folder is swallowed, so cleanup does not fail the
            // collection.
            try { Directory.Delete(Store, true); } catch (IOException) { }
        }

        private static Process Start(string dll, string arguments)
        {
            var path = Path.Combine(Root, dll);
            // Reports the missing build output with a plain message, instead of starting dotnet on
            // a file that is not there.
            if (!File.Exists(path))
                throw new FileNotFoundException(path + " is missing: build Pill.POS.Sync.sln");
            return Process.Start(new ProcessStartInfo("dotnet", $"\"{path}\" {arguments}") { UseShellExecute = false });
        }

        internal static void WaitForPort(int port)
        {
            // Up to 300 attempts, 100 ms apart, give each port roughly 30 seconds plus connect
            // time before the TimeoutException.
            for (var i = 0; i < 300; i++)
            {
                try
                {
                    // A successful connect means something listens. The client is disposed at once
                    // and the method returns.
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException($"Nothing listens on port {port}");
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Moves to the parent directory until one of them contains the solution file.
            while (!File.Exists(Path.Combine(dir.FullName, "Pill.POS.Sync.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// Ties the "StandIns" name used by the test classes to one shared StandIns instance.
    /// </summary>
    [CollectionDefinition("StandIns")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
