/*
 * Forwards Subscribe, Unsubscribe and SubscriptionExists unchanged to a subscription manager
 * produced by the supplied factory. The constructor only hands the factory to a
 * LazyWithoutExceptionCache, and each call reads that cache's Value to reach the manager.
 */
using System;

using ValteMex.Common.Threading;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.LogMgmt.Common
{
    internal class LazySubscriptionManager : ISubscriptionManager
    {
        private readonly LazyWithoutExceptionCache<ISubscriptionManager> instance;

        public LazySubscriptionManager(Func<ISubscriptionManager> valueFactory)
        {
            instance = new LazyWithoutExceptionCache<ISubscriptionManager>(valueFactory);
        }

        public ISubscription Subscribe(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
        {
            return instance.Value.Subscribe(subscriptionId, subscriber, subscriberConfiguration);
        }

        public void Unsubscribe(SubscriptionId subscriptionId)
        {
            instance.Value.Unsubscribe(subscriptionId);
        }

        public bool SubscriptionExists(SubscriptionId subscriptionId)
        {
            return instance.Value.SubscriptionExists(subscriptionId);
        }
    }
}
