/*
 * A WCF client proxy that sends update-check and download requests to a remote IUpdateService over
 * a binding and endpoint address chosen by the caller.
 */
using System.ServiceModel;
using Evlalix.Updater.Server;

namespace Evlalix.Updater.Client
{
    internal class UpdateServiceClient : ClientBase<IUpdateService>, IUpdateService
    {
        public UpdateServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress address) : base(binding, address) { }

        /// <summary>
        /// Each method passes its request unchanged to the ClientBase channel and returns that
        /// call's response.
        /// </summary>
        public CheckForUpdateResponse CheckForUpdate(CheckForUpdateRequest request) => Channel.CheckForUpdate(request);

        public DownloadResponse Download(DownloadRequest request) => Channel.Download(request);
    }
}
