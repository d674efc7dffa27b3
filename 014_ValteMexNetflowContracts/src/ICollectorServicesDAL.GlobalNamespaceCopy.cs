/*
 * WCF service contract in the global namespace; UpdatedCollectorService is exposed on the wire
 * under the operation name "UpdateCollectorServices".
 */
using System.ServiceModel;

[ServiceContract(Name = "NTABusinessLayerService", Namespace = "http://schemas.example/2009/07/NTA")]
public interface ICollectorServicesDAL
{
	[OperationContract(Name = "UpdateCollectorServices")]
	void UpdatedCollectorService(string serverName, string port);
	
	[OperationContract(Name = "DeleteCollectorService")]
	void DeleteCollectorService(string serverName);
}
