/*
 * WCF contract the client calls: CheckForUpdate lists files with hashes, and Download returns one
 * chunk per call.
 */
namespace Evlalix.Updater.Server
{
    using System.ServiceModel;

    [ServiceContract()]
    public interface IUpdateService
    {
        [OperationContract]
        CheckForUpdateResponse CheckForUpdate(CheckForUpdateRequest request);

        [OperationContract]
        DownloadResponse Download(DownloadRequest request);
    }
}
