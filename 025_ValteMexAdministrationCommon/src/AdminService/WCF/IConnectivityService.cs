/*
 * WCF contract for checking Internet connectivity and for setting a warning flag.
 * GetHideInternetWarning has no OperationContract, so WCF does not expose it to clients.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IConnectivityService
    {
        [OperationContract]
        void SetHideInternetWarning(bool value);

        [OperationContract]
        bool HasInternetConnection();

        bool GetHideInternetWarning();
    }
}
