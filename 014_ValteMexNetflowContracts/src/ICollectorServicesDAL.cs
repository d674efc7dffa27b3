/*
 * WCF contract for registering and removing collector services by server name. It shares its
 * service name and namespace with INTABusinessLayerService, which inherits it.
 */
using System.ServiceModel;

namespace ValteMex.Netflow.Contracts
{
    [ServiceContract(Name="NTABusinessLayerService", Namespace="http://schemas.valtemex.com/2009/07/NTA")]
    public interface ICollectorServicesDAL
    {
        /// <summary>
        /// The wire name differs from the method name, so callers on the wire must use
        /// UpdateCollectorServices.
        /// </summary>
        [OperationContract(Name="UpdateCollectorServices")]
        void UpdatedCollectorService(string serverName, string port);

        [OperationContract(Name="DeleteCollectorService")]
        void DeleteCollectorService(string serverName);
    }
}
