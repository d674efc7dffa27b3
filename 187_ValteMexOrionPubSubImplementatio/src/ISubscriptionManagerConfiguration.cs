/*
 * Tells the subscription manager which messaging transport to set up.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
	public interface ISubscriptionManagerConfiguration
	{
		MessagingApproach MessagingApproach { get; }
	}
}
