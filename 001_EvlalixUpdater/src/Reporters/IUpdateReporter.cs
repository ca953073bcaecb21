/*
 * Receives progress from UpdateClient.Update: a total byte size, per-file progress, compressed
 * bytes received, and a cancel flag that Update polls before each file.
 */
namespace Evlalix.Updater.Reporters
{
    public interface IUpdateReporter
    {
        long Total { get; }
        long Current { get; }
        int Percentage { get; }

        long DownloadedBytes { get; }
        string DownloadedBytesInWords { get; }
        void SetTotal(long total);
        void AddProgress(long value);
        void AddDownloadedBytes(long bytesLength);
        bool CancelRequested { get; }
    }
}
