/*
 * WCF contract with one request-reply call that starts pre-staging; callers wait until the service
 * returns.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface ICentralizedUpgradeManagerService
    {
        [OperationContract]
        void StartPreStaging();
    }
}
