/*
 * WCF service contract with one request-reply operation that starts configuration.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IConfigurationService
    {
        [OperationContract]
        void StartConfiguration();
    }
}
