/*
 * WCF contract for starting and cancelling downloads, pre-staging and upgrade. The four
 * start-download operations are one-way: callers return without waiting for the service and get no
 * faults back. Cancel, pre-staging and upgrade are request-reply and block until the service
 * replies.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IDownloadControlService
    {
        [OperationContract(IsOneWay = true)]
        void StartDownloadOnMain();

        [OperationContract(IsOneWay = true)]
        void StartDownloadOnQueuedServers();

        [OperationContract(IsOneWay = true)]
        void StartDownload();

        [OperationContract(IsOneWay = true)]
        void StartDownloadOnHost(string hostName);

        [OperationContract]
        void CancelDownloadOnHost(string hostName);

        [OperationContract]
        void StartPreStaging();

        [OperationContract]
        void StartUpgrade();
    }
}
