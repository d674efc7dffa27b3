/*
 * Base class for subscriptions that keep a System.Subscription record in SWIS under an address
 * built for the concrete type. The constructor computes that address and deletes any record stored
 * under the same id's addresses for other subscription types. Initialize runs the BeforeInitialize
 * hook, upserts the record from the derived Binding, DataFormat and CredentialType together with
 * the configuration, and then runs CompleteInitialize. Any failure there unsubscribes and
 * rethrows. Unsubscribe removes the record before transport teardown, and Dispose runs
 * DisposeInternal at most once after a successful run.
 */
using System;
using System.Linq;

using ValteMex.Logging;

namespace ValteMex.Orion.PubSub.Implementation
{
    public abstract class SubscriptionBase : IManageableSubscription
    {
        private static readonly Log _log = new Log(typeof(SubscriptionBase));
        private readonly ISwisSubscriptionDal subscriptionDal;
        private bool disposed;

        protected abstract string Binding { get; }

        protected abstract string DataFormat { get; }

        protected abstract string CredentialType { get; }

        protected string EndpointAddress { get; }

        public SubscriptionId Id { get; }

        public ISubscriber Subscriber { get; }

        public SubscriberConfiguration SubscriberConfiguration { get; }

        protected SubscriptionBase(
            SubscriptionId subscriptionId,
            ISubscriber subscriber,
            SubscriberConfiguration subscriberConfiguration,
            ISwisSubscriptionDal subscriptionDal,
            IEndpointAddressGenerator endpointAddressGenerator)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }
            if (subscriberConfiguration == null)
            {
                throw new ArgumentNullException("subscriberConfiguration");
            }
            if (subscriptionDal == null)
            {
                throw new ArgumentNullException("subscriptionDal");
            }
            if (endpointAddressGenerator == null)
            {
                throw new ArgumentNullException("endpointAddressGenerator");
            }

            Id = subscriptionId;
            Subscriber = subscriber;
            SubscriberConfiguration = subscriberConfiguration;
            this.subscriptionDal = subscriptionDal;

            EndpointAddress = endpointAddressGenerator.GetEndpointAddress(subscriptionId, this.GetType());

            // Remove old subscriptions
            endpointAddressGenerator.GetEndpointAddresses(subscriptionId)
                .Where(a => !a.Equals(EndpointAddress, StringComparison.OrdinalIgnoreCase))
                .ToList()
                .ForEach(subscriptionDal.DeleteSubscription);
        }

        public void Initialize()
        {
            try
            {
                BeforeInitialize();

                // TTL is the configured time-to-live truncated to whole seconds, so 90.9 s becomes
                // 90. A value of zero or less is left out by the DAL.
                subscriptionDal.UpsertSubscription(new SwisSubscription()
                {
                    EndpointAddress = EndpointAddress,
                    Binding = Binding,
                    DataFormat = DataFormat,
                    CredentialType = CredentialType,
                    Query = SubscriberConfiguration.SubscriptionQuery,
                    ReliableDelivery = SubscriberConfiguration.ReliableDelivery,
                    TTL = (int)SubscriberConfiguration.MessageTimeToLive.TotalSeconds
                });

                CompleteInitialize();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("{0}.Initialize: {1}", GetType(), ex);
                // Removes any record that was written and lets the derived class tear down its
                // transport before the original exception is rethrown.
                Unsubscribe();
                throw;
            }
        }

        protected virtual void BeforeInitialize()
        {
        }

        protected virtual void CompleteInitialize()
        {
        }

        /// <summary>
        /// The SWIS record is deleted first, then the transport-specific cleanup runs.
        /// </summary>
        public void Unsubscribe()
        {
            subscriptionDal.DeleteSubscription(EndpointAddress);
            UnsubscribeInternal();
        }

        protected abstract void UnsubscribeInternal();

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            // The flag is set only after DisposeInternal returns, so a throwing dispose runs again
            // on the next call.
            DisposeInternal();
            disposed = true;
        }

        protected abstract void DisposeInternal();
    }
}
