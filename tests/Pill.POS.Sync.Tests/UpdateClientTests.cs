/*
 * Tests UpdateClient against a separate UpdateServer process that serves a temporary folder over
 * HTTP on loopback. Each test uses PutFiles to write a local and a server copy of some files, then
 * StartServer to launch the server, then builds an UpdateClient from the returned address and
 * checks UpdateAvailable or the files Update leaves behind. Dispose stops the server and deletes
 * both folders.
 */
using Evlalix.Updater.Client;
using Evlalix.Updater.Reporters;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// UpdateClient against the update server stand-in (stubs/UpdateServer, from its build output), started on a free
    /// port and serving a temp folder. UpdateClient's application folder is this test's bin folder, so the local
    /// files live in a subfolder of it, and the server's folder holds the same subfolder.
    /// </summary>
    public class UpdateClientTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens. xUnit creates a new instance for
        /// each test, so every test gets its own folders.
        /// </summary>
        private readonly string subfolder = "update-test-" + Guid.NewGuid().ToString("N");
        private readonly string appFolder;
        private readonly string serverFolder;
        private Process server;

        public UpdateClientTests()
        {
            appFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subfolder);
            serverFolder = Path.Combine(Path.GetTempPath(), subfolder);
            Directory.CreateDirectory(appFolder);
            // The server's folder repeats the subfolder name, so a file's path under it matches
            // its path relative to the bin folder.
            Directory.CreateDirectory(Path.Combine(serverFolder, subfolder));
        }

        [Fact]
        public void NoUpdateWhenTheFolderMatchesAndOnlyASkipIfExistFileDiffers()
        {
            PutFiles("same.txt", Bytes(1, 100), Bytes(1, 100));
            // The seeds differ (2 vs 3), so the contents differ, yet no update is expected for
            // this file name.
            PutFiles("Pill.POS.Sync.exe.config", Bytes(2, 100), Bytes(3, 100));

            using (var client = new UpdateClient(StartServer()))
            {
                Assert.False(client.UpdateAvailable());
            }
        }

        [Fact]
        public void UpdateAvailableWhenOneFileDiffers()
        {
            PutFiles("same.txt", Bytes(1, 100), Bytes(1, 100));
            // A single differing file (seeds 2 vs 3) is enough to report an update.
            PutFiles("changed.dll", Bytes(2, 100), Bytes(3, 100));

            using (var client = new UpdateClient(StartServer()))
            {
                Assert.True(client.UpdateAvailable());
            }
        }

        [Fact]
        public void UpdateDownloadsAChangedFileOfSeveralChunksAndLeavesTheOthers()
        {
            // The stand-in sends 256 KB chunks: this file takes three.
            var oldBytes = Bytes(4, 600000);
            // Two 262144-byte chunks cover 524288 bytes, and the last 75712 bytes need a third.
            var newBytes = Bytes(5, 600000);
            PutFiles("same.txt", Bytes(1, 100), Bytes(1, 100));
            PutFiles("Pill.POS.Sync.exe.config", Bytes(2, 100), Bytes(3, 100));
            PutFiles("big.bin", oldBytes, newBytes);

            using (var client = new UpdateClient(StartServer()))
            {
                client.Update();
            }

            // The new content goes to a ".update" file beside the original, which keeps its old
            // bytes.
            Assert.Equal(newBytes, File.ReadAllBytes(Path.Combine(appFolder, "big.bin.update")));
            Assert.Equal(oldBytes, File.ReadAllBytes(Path.Combine(appFolder, "big.bin")));
            Assert.False(File.Exists(Path.Combine(appFolder, "same.txt.update")));
            Assert.False(File.Exists(Path.Combine(appFolder, "Pill.POS.Sync.exe.config.update")));
            // The config file keeps its local bytes even though the server's copy differs.
            Assert.Equal(Bytes(2, 100), File.ReadAllBytes(Path.Combine(appFolder, "Pill.POS.Sync.exe.config")));
        }

        [Fact]
        public void AFileThatEndsBeforeItsListedSizeFailsTheUpdateAndIsNotWritten()
        {
            PutFiles("big.bin", Bytes(4, 600000), Bytes(5, 600000));

            using (var client = new UpdateClient(StartServer()))
            {
                // The server's copy is replaced by a shorter one between the listing and the download.
                client.SetReporter(new ServerFileShrinks(Path.Combine(serverFolder, subfolder, "big.bin")));
                Assert.ThrowsAny<Exception>(() => client.Update());
            }

            // A failed download must not leave a partial ".update" file behind.
            Assert.False(File.Exists(Path.Combine(appFolder, "big.bin.update")));
        }

        public void Dispose()
        {
            // server stays null if StartServer never ran. The HasExited check avoids calling Kill
            // on a process that has already ended.
            if (server != null && !server.HasExited)
                server.Kill();
            server?.Dispose();
            Directory.Delete(appFolder, true);
            Directory.Delete(serverFolder, true);
        }

        private static byte[] Bytes(int seed, int length)
        {
            var bytes = new byte[length];
            // A fixed seed always yields the same bytes, so equal seeds give identical files and
            // different seeds give different ones.
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        private void PutFiles(string name, byte[] local, byte[] remote)
        {
            File.WriteAllBytes(Path.Combine(appFolder, name), local);
            File.WriteAllBytes(Path.Combine(serverFolder, subfolder, name), remote);
        }

        /// <summary>
        /// SetTotal replaces the 600000-byte server file with 100 bytes. The download then ends
        /// before its listed size. Every other member returns zero or does nothing.
        /// </summary>
        private class ServerFileShrinks : IUpdateReporter
        {
            private readonly string path;

            public ServerFileShrinks(string path) => this.path = path;

            public long Total => 0;
            public long Current => 0;
            public int Percentage => 0;
            public long DownloadedBytes => 0;
            public string DownloadedBytesInWords => "";
            public bool CancelRequested => false;
            public void SetTotal(long total) => File.WriteAllBytes(path, Bytes(6, 100));
            public void AddProgress(long value) { }
            public void AddDownloadedBytes(long bytesLength) { }
        }

        /// <summary>Starts the stand-in built in the same configuration as this test and returns its address.</summary>
        private string StartServer()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so the
            // server can bind to that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The bin folder's parent is named after the build configuration, for example "Debug"
            // for bin\Debug\net48.
            var configuration = bin.Parent.Name;
            var root = bin;
            // Climbs parent folders until it finds the one holding stubs\UpdateServer.
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs", "UpdateServer")))
                root = root.Parent;
            var exe = Path.Combine(root.FullName, "stubs", "UpdateServer", "bin", configuration, "net48", "UpdateServer.exe");
            Assert.True(File.Exists(exe), exe + " is missing: build Pill.POS.Sync.sln");

            // The folder is quoted so that paths with spaces stay a single argument.
            server = Process.Start(new ProcessStartInfo(exe, $"--port {port} --folder \"{serverFolder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // ReadLine blocks until the server prints its first line, so the client is created
            // only after the server reports it is running.
            Assert.StartsWith("Update server on", server.StandardOutput.ReadLine());
            return $"http://127.0.0.1:{port}/UpdateService";
        }
    }
}
