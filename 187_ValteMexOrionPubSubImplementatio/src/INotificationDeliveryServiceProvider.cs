/*
 * Creates a disposable notification delivery proxy bound to a given notification subscriber.
 */
using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface INotificationDeliveryServiceProvider
	{
		INotificationDeliveryServiceProxy CreateNotificationDeliveryService(INotificationSubscriber subscriber);
	}
}
