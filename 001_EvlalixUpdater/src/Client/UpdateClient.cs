/*
 * Connects to an update server over WCF, compares each file the server lists with the copy under
 * the application's base folder by hash, and downloads the files that differ in chunks that it
 * decompresses. The constructor picks an HTTP or TCP binding and fixes the address, which is later
 * handed to spawned updater processes. UpdateAvailable and Update both call CheckForUpdate and
 * apply the same skip rules: a path outside the base folder, a SkipIfExist file that already
 * exists, or the updater executable itself. An optional reporter set through SetReporter receives
 * totals, progress and download counts, and it can cancel Update between files.
 */
namespace Evlalix.Updater.Client
{
    using Evlalix.Updater.Reporters;
    using Evlalix.Updater.Server;
    using Evlalix.Updater.Utils;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows;

    public class UpdateClient : IDisposable
    {
        UpdateServiceClient server;
        /// <summary>
        /// Final endpoint address after normalization; the StartUpdateProcess methods pass it on
        /// the command line.
        /// </summary>
        string address;
        ServiceLogger logger;
        IUpdateReporter reporter;
        /// <summary>
        /// Base directory of the current AppDomain; every server destination path is resolved
        /// against it and must stay inside it.
        /// </summary>
        readonly string APP_PATH;

        public UpdateClient(string updateServerAddress)
        {
            try
            {
                APP_PATH = AppDomain.CurrentDomain.BaseDirectory;
                logger = new ServiceLogger(new FileLogger());
                this.address = updateServerAddress;
                if (updateServerAddress.Contains("http://") || updateServerAddress.Contains("https://"))
                {
                    var HttpBinding = new BasicHttpBinding();
                    HttpBinding.MaxBufferSize = int.MaxValue;
                    HttpBinding.MaxReceivedMessageSize = int.MaxValue;
                    HttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    var HttpEndpoint = new EndpointAddress(new Uri(this.address));
                    server = new UpdateServiceClient(HttpBinding, HttpEndpoint);
                }
                else
                {
                    var TcpBinding = new NetTcpBinding();
                    TcpBinding.Security.Mode = SecurityMode.Transport;
                    TcpBinding.MaxBufferSize = int.MaxValue;
                    TcpBinding.MaxReceivedMessageSize = int.MaxValue;
                    if (!updateServerAddress.Contains("net.tcp://"))
                    {
                        this.address = string.Format("net.tcp://{0}/UpdateServer", updateServerAddress);
                    }
                    var TcpEndpoint = new EndpointAddress(new Uri(this.address));
                    server = new UpdateServiceClient(TcpBinding, TcpEndpoint);
                }
            }
            catch (Exception ex)
            {
                throw logger.LogAndReturnException(ex);
            }

        }
        /// <summary>
        /// Resolves both paths to full form and checks for a case-insensitive prefix match. With
        /// APP_PATH C:\App, the separator is appended first so that C:\AppData\x.dll is rejected,
        /// and C:\App\..\Other\x.dll resolves to C:\Other\x.dll and is rejected too.
        /// </summary>
        private bool IsInsideAppPath(string path)
        {
            var basePath = Path.GetFullPath(APP_PATH);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        public void SetReporter(IUpdateReporter reporter)
        {
            this.reporter = reporter;
        }
        /// <summary>
        /// Returns true at the first file that Update would download: its hash differs, and it is
        /// neither an existing SkipIfExist file nor the updater executable. Any exception,
        /// including a failed server call, is logged and yields false.
        /// </summary>
        public bool UpdateAvailable()
        {
            try
            {
                var request = new CheckForUpdateRequest();
                var resultFiles = server.CheckForUpdate(request).Files;
                foreach (var remote in resultFiles)
                {
                    var localPath = Path.Combine(APP_PATH, remote.DestinationPath);
                    if (!IsInsideAppPath(localPath))
                    {
                        continue;
                    }
                    var localFile = new LocalFile(localPath);
                    if (localFile.FileHash != remote.FileHash)
                    {
                        bool IsUpdater = localFile.Path.Contains("Evlalix.Updater.exe");
                        if (!((remote.SkipIfExist && localFile.Exist)|| IsUpdater))
                        {
                            return true;
                        }
                    }

                }
                return false;
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                return false;
            }

        }
        /// <summary>
        /// Every file adds its FileSize to progress, whether it is downloaded, unchanged or
        /// skipped, so Current reaches the Total set beforehand unless cancellation stops the loop.
        /// Exceptions are logged and rethrown, and files already written stay in place.
        /// </summary>
        public void Update()
        {
            try
            {
                var request = new CheckForUpdateRequest();
                var response = server.CheckForUpdate(request);
                if (reporter != null)
                {
                    reporter.SetTotal(response.Files.Sum(s => s.FileSize));
                }
                foreach (var remoteFile in response.Files)
                {
                    if (reporter != null)
                    {
                        // Cancellation is checked only between files, so a download in progress
                        // always finishes.
                        if (reporter.CancelRequested)
                            break;
                    }
                    
                    var localPath = Path.Combine(APP_PATH, remoteFile.DestinationPath);
                    if (!IsInsideAppPath(localPath))
                    {
                        logger.LogWarning(remoteFile.DestinationPath + " is outside the application folder, skipped.");
                        if (reporter != null)
                        {
                            reporter.AddProgress(remoteFile.FileSize);
                        }
                        continue;
                    }
                    var localFile = new LocalFile(localPath);
                    if (localFile.FileHash != remoteFile.FileHash)
                    {
                        // The updater executable is matched by its name anywhere in the path and
                        // is never overwritten here; an existing file marked SkipIfExist is not
                        // overwritten either.
                        bool IsUpdater = localFile.Path.Contains("Evlalix.Updater.exe");
                        if ((remoteFile.SkipIfExist && localFile.Exist) || IsUpdater)
                        {
                            if (reporter != null)
                            {
                                reporter.AddProgress(remoteFile.FileSize);
                            }
                            continue;
                        }

                        logger.LogInfo(localFile.Path + " downloading...");
                        downloadFile(remoteFile, localFile);
                        if (reporter != null)
                        {
                            reporter.AddProgress(remoteFile.FileSize);
                        }
                    }
                    else
                    {
                        if (reporter != null)
                        {
                            reporter.AddProgress(remoteFile.FileSize);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw logger.LogAndReturnException(ex);
            }
        }
        /// <summary>
        /// Pulls the file through repeated Download calls, each carrying the current Offset, until
        /// the decompressed bytes reach FileSize. It then writes them to disk, overwriting any
        /// existing file.
        /// </summary>
        void downloadFile(RemoteFile remoteFile, LocalFile localFile)
        {
            var request = new DownloadRequest { FilePath = remoteFile.Path };

            using (var stream = new MemoryStream((int)remoteFile.FileSize))
            {
                while (stream.Length < remoteFile.FileSize)
                {
                    var response = server.Download(request);
                    // An empty or missing chunk before the size is reached aborts this file, so a
                    // truncated file is never written to disk.
                    if (response.Bytes == null || response.Bytes.Length == 0)
                        throw new EndOfStreamException(remoteFile.Path + " ended at " + stream.Length + " of " + remoteFile.FileSize + " bytes.");

                    if (reporter != null)
                    {
                        // The downloaded-byte count uses the compressed chunk length, while
                        // AddProgress counts uncompressed FileSize units.
                        reporter.AddDownloadedBytes(response.Bytes.Length);
                    }

                    response.Bytes = ByteCompressor.DecompressBytes(response.Bytes);
                    // Offset advances by the decompressed length: a 100000-byte file whose chunks
                    // decompress to 65536 and 34464 bytes is requested at offsets 0 and 65536.
                    request.Offset += response.Bytes.Length;
                    stream.Write(response.Bytes, 0, response.Bytes.Length);
                }

                var info = new FileInfo(localFile.Path);
                // Creates the destination folder when it does not exist yet, for files that are
                // new to this install.
                if (!info.Directory.Exists)
                {
                    info.Directory.Create();
                }
                using (var writer = new StreamWriter(localFile.Path, false))
                {
                    stream.WriteTo(writer.BaseStream);
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Renames each *.update file under the current working directory, searching recursively,
        /// by removing .update from its path. For ./lib/a.dll.update the target is ./lib/a.dll; an
        /// existing target is swapped out with File.Replace and kept as ./lib/a.dll.old, after any
        /// earlier .old file is deleted. A failure on one file is shown in a message box, and the
        /// remaining files are still processed.
        /// </summary>
        public static void ChangeFilesWithUpdateExtensions()
        {
            
            var Files = Directory.GetFiles(".", "*.update", SearchOption.AllDirectories);
            foreach (var Item in Files)
            {
                try
                {
                    var NewPath = Item.Replace(".update", "");
                    var OldPath = NewPath + ".old";
                    if (File.Exists(OldPath))
                    {
                        File.Delete(OldPath);
                    }
                    if (File.Exists(NewPath))
                        File.Replace(Item, NewPath, OldPath);
                    else
                        File.Move(Item, NewPath); // a new file: File.Replace needs an existing one
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
           
        }
        /// <summary>
        /// Launches Evlalix.Updater.exe from the base folder with the arguments update "address"
        /// "executorPath"; a start failure is shown in a message box rather than thrown.
        /// </summary>
        public void StartUpdateProcess(string executorPath)
        {
            try
            {
                Process.Start(Path.Combine(APP_PATH, "Evlalix.Updater.exe"),
                    string.Format("update \"{0}\" \"{1}\"", this.address, executorPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Relaunches the current executable with the runas verb, which asks Windows for elevation,
        /// and the same update arguments, then shuts down the WPF application. If the launch
        /// throws, for example when elevation is declined, the exception is logged and rethrown and
        /// the shutdown does not happen.
        /// </summary>
        public void StartUpdateProcessRunAsAdmin(string executorPath)
        {
            try
            {
                var StartInfo = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName);
                StartInfo.Verb = "runas";
                StartInfo.Arguments = string.Format("update \"{0}\" \"{1}\"", this.address, executorPath);
                Process.Start(StartInfo);

                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                throw logger.LogAndReturnException(ex);
            }
            
        }
        /// <summary>
        /// Closes the channel normally; if Close throws, the channel is aborted instead.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (server != null)
                {
                    server.Close();
                }
            }
            catch 
            {
                server.Abort();
            }
            
        }
    }
}
