/*
 * Stores subscription records; deletion and existence checks are keyed by endpoint address.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
	public interface ISwisSubscriptionDal
	{
		void UpsertSubscription(SwisSubscription swisSubscription);
		void DeleteSubscription(string endpointAddress);
		bool SubscriptionExists(string endpointAddress);
	}
}
