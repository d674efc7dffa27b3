using System.ServiceModel;

namespace ValteMex.AgentManagement.Messaging.Contract
{
	/// <summary>
	/// Channel type of the messaging service proxy: the newest contract plus the WCF channel operations.
	/// </summary>
	public interface IMessagingServiceChannel : IMessagingService2, IClientChannel
	{
	}
}
