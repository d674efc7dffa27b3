/*
 * Client-side contract adding Close and a connection flag to both service versions.
 */
namespace ValteMex.AgentManagement.Messaging.Contract
{
	public interface IMessagingServiceProxy : IMessagingService2, IMessagingService, System.IDisposable
	{
		void Close();

		bool IsConnected { get; }
	}
}
