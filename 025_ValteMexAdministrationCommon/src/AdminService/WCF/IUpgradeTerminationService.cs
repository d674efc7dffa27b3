/*
 * WCF contract with one operation that requests termination and returns a boolean result.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IUpgradeTerminationService
    {
        [OperationContract]
        bool Terminate();
    }
}
