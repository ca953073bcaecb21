namespace Evlalix.Updater.Client
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// A file of the application folder. Path is where a download of it is written: the file's own path
    /// with the ".update" extension, which ChangeFilesWithUpdateExtensions later swaps in.
    /// </summary>
    public class LocalFile
    {
        public LocalFile(string path)
        {
            Exist = File.Exists(path);
            FileHash = Exist ? ComputeHash(path) : null;
            Path = path + ".update";
        }

        public string Path { get; }

        public string FileHash { get; }

        public bool Exist { get; }

        /// <summary>
        /// MD5 of the file's bytes as upper-case hex; the update server computes it the same way.
        /// </summary>
        public static string ComputeHash(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
