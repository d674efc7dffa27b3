/*
 * Selects the transport: message bus queues or WCF services.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
	public enum MessagingApproach
	{
		MessageBus,
        Wcf
	}
}
