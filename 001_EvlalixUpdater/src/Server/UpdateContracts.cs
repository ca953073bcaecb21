namespace Evlalix.Updater.Server
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class CheckForUpdateRequest
    {
    }

    [DataContract]
    public class CheckForUpdateResponse
    {
        [DataMember]
        public List<RemoteFile> Files { get; set; } = new List<RemoteFile>();
    }

    [DataContract]
    public class DownloadRequest
    {
        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public long Offset { get; set; }
    }

    /// <summary>
    /// One compressed chunk of the file from the requested offset; Bytes is null at the end of the file.
    /// </summary>
    [DataContract]
    public class DownloadResponse
    {
        [DataMember]
        public byte[] Bytes { get; set; }
    }

    [DataContract]
    public class RemoteFile
    {
        /// <summary>Path of the file on the update server, sent back in DownloadRequest.FilePath.</summary>
        [DataMember]
        public string Path { get; set; }

        /// <summary>Path relative to the application folder.</summary>
        [DataMember]
        public string DestinationPath { get; set; }

        [DataMember]
        public string FileHash { get; set; }

        [DataMember]
        public long FileSize { get; set; }

        [DataMember]
        public bool SkipIfExist { get; set; }
    }
}
