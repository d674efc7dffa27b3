/*
 * Handle for a registered subscription that exposes only its SubscriptionId.
 */
namespace ValteMex.Orion.PubSub
{
    public interface ISubscription
    {
        SubscriptionId Id { get; }
    }
}
