/*
 * Internal flag telling whether a WCF subscriber uses a reliable session.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
	internal interface IWcfNotificationSubscriber
	{
		bool UseReliableSession { get; }
	}
}
