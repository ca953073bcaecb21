namespace Evlalix.Updater
{
    using Evlalix.Updater.Client;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Evlalix.Updater.exe update "&lt;address&gt;" "&lt;executorPath&gt;": waits for the program to have exited,
    /// downloads the changed files, swaps them in and starts the program again.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3 || args[0] != "update")
                return 1;

            var executorPath = args[2];
            for (var i = 0; i < 120 && IsRunning(executorPath); i++)
                Thread.Sleep(500);

            // ChangeFilesWithUpdateExtensions looks for the downloads under ".".
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                using (var client = new UpdateClient(args[1]))
                {
                    client.Update();
                }

                UpdateClient.ChangeFilesWithUpdateExtensions();
                return 0;
            }
            catch (Exception)
            {
                // Update has written it to Evlalix.Updater.log; the program starts again unchanged.
                return 1;
            }
            finally
            {
                // Under Mono, Process.Start runs a managed exe with mono.
                Process.Start(executorPath);
            }
        }

        /// <summary>
        /// True while a process runs the program: on Windows its main module is the exe; under Mono the process is
        /// mono, and the exe is the first ".exe" of its command line.
        /// </summary>
        private static bool IsRunning(string executorPath)
        {
            var fileName = Path.GetFileName(executorPath);
            return Process.GetProcesses().Any(process =>
            {
                try
                {
                    var cmdline = "/proc/" + process.Id + "/cmdline";
                    var exe = File.Exists(cmdline)
                        ? File.ReadAllText(cmdline).Split('\0').FirstOrDefault(s => s.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        : process.MainModule.FileName;
                    return string.Equals(Path.GetFileName(exe), fileName, StringComparison.OrdinalIgnoreCase);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
