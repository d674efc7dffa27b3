/*
 * WCF form of a subscription, registered in SWIS as NetTcp, Xml and Certificate. Before the record
 * is upserted, BeforeInitialize opens a duplex delivery proxy and calls ReceiveIndications with
 * this endpoint address. It tries a reliable session first and falls back to the legacy endpoint.
 * Incoming indications reach the nested WcfSubscriber, which wraps the property bags in a
 * Notification and blocks until the subscriber's async handler finishes. Unsubscribe disconnects
 * the address and Dispose disposes the proxy.
 */
using System;
using System.Linq;

using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.MessageBus.Models;

namespace ValteMex.Orion.PubSub.Implementation
{
    public class WcfSubscription : SubscriptionBase
    {
        private static readonly Log _log = new Log(typeof(WcfSubscription));
        /// <summary>
        /// Null until ReceiveIndications has succeeded on a proxy; only then is it assigned.
        /// </summary>
        private volatile INotificationDeliveryServiceProxy NotificationDeliveryServiceProxy;
        private readonly INotificationDeliveryServiceProvider NotificationDeliveryServiceProvider;

        /// <summary>
        /// Serves as the duplex callback object, and the provider reads UseReliableSession from it
        /// to pick the endpoint and binding.
        /// </summary>
        internal class WcfSubscriber : INotificationSubscriber, IWcfNotificationSubscriber
        {
            private readonly SubscriptionId subscriptionId;
            private readonly ISubscriber subscriber;

            public bool UseReliableSession { get; }

            /// <summary>
            /// Initializes WcfSubscriber for Legacy WCF Duplex over Net.TCP transport
            /// </summary>
            /// <param name="subscriptionId"></param>
            /// <param name="subscriber"></param>
            public WcfSubscriber(SubscriptionId subscriptionId, ISubscriber subscriber)
                : this(subscriptionId, subscriber, false)
            { }

            /// <summary>
            /// Initializes WcfSubscriber for Wcf Net.TCP transport with optionally reliable session (if <paramref name="useReliableSession"/> == <c>True</c>).
            /// </summary>
            /// <param name="subscriptionId"></param>
            /// <param name="subscriber"></param>
            /// <param name="useReliableSession">if <c>true</c> then a reliable session is requested</param>
            public WcfSubscriber(SubscriptionId subscriptionId, ISubscriber subscriber, bool useReliableSession)
            {
                this.subscriptionId = subscriptionId;
                this.subscriber = subscriber;

                UseReliableSession = useReliableSession;
            }

            /// <summary>
            /// The incoming subscriptionIdString is ignored in favour of the stored id. Wait blocks
            /// the callback until the handler finishes, and a handler failure surfaces as an
            /// AggregateException.
            /// </summary>
            public void OnIndication(string subscriptionIdString, string indicationType, ValteMex.InformationService.Contract2.PropertyBag indicationProperties, ValteMex.InformationService.Contract2.PropertyBag sourceInstanceProperties)
            {
                subscriber.OnNotificationAsync(new Notification(
                        subscriptionId,
                        indicationType,
                        new ValteMex.MessageBus.Models.PropertyBag(indicationProperties),
                        new ValteMex.MessageBus.Models.PropertyBag(sourceInstanceProperties)
                    ))
                    .Wait();
            }
        }

        /// <summary>
        /// These three values are written into the SWIS record by Initialize.
        /// </summary>
        protected override string Binding
        {
            get { return "NetTcp"; }
        }

        protected override string DataFormat
        {
            get { return "Xml"; }
        }

        protected override string CredentialType
        {
            get { return "Certificate"; }
        }

        public WcfSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration, ISwisSubscriptionDal subscriptionDal, IEndpointAddressGenerator endpointAddressGenerator, INotificationDeliveryServiceProvider notificationDeliveryServiceProvider)
            : base(subscriptionId, subscriber, subscriberConfiguration, subscriptionDal, endpointAddressGenerator)
        {
            NotificationDeliveryServiceProvider = notificationDeliveryServiceProvider ?? throw new ArgumentNullException(nameof(notificationDeliveryServiceProvider));
        }

        protected override void BeforeInitialize()
        {
            try
            {
                // In an IIS host the provider throws here, and the outer catch logs it so the
                // legacy attempt below still runs.
                var wp = new WcfSubscriber(Id, Subscriber, true);
                var dp = NotificationDeliveryServiceProvider.CreateNotificationDeliveryService(wp);
                try
                {
                    dp.ReceiveIndications(EndpointAddress);
                    // Assigned only after ReceiveIndications succeeds; on failure the catch
                    // disposes the proxy and the field stays null.
                    NotificationDeliveryServiceProxy = dp; // it looks like client is able to send messages
                }
                catch (Exception reliableConnectionErr)
                {
                    try
                    {
                        _log.WarnFormat("Reliable duplex subscriber unavailable. {0}", reliableConnectionErr);
                    }
                    finally
                    {
                        dp?.Dispose();
                    }
                }
            }
            catch (Exception reliableChannelError)
            {
                // Catches failures while creating the reliable proxy, including the IIS refusal.
                _log.WarnFormat("Reliable duplex service unavailable. {0}", reliableChannelError);
            }

            // Falls back to the legacy non-reliable endpoint when the reliable attempt left no
            // proxy.
            if (NotificationDeliveryServiceProxy == null)
            {
                var wp = new WcfSubscriber(Id, Subscriber, false);
                var dp = NotificationDeliveryServiceProvider.CreateNotificationDeliveryService(wp);
                try
                {
                    dp.ReceiveIndications(EndpointAddress);
                    NotificationDeliveryServiceProxy = dp;
                }
                catch
                {
                    dp?.Dispose();
                    // A legacy failure is rethrown, so Initialize logs it, unsubscribes and
                    // rethrows in turn.
                    throw;
                }
            }
        }

        /// <summary>
        /// Does nothing when no proxy was ever connected, as after a failed initialization.
        /// </summary>
        protected override void UnsubscribeInternal()
        {
            // Remove subscriber from sending address
            NotificationDeliveryServiceProxy?.Disconnect(EndpointAddress);
        }

        protected override void DisposeInternal()
        {
            // The field keeps referring to the disposed proxy, and a second call is prevented only
            // by the base class's disposed flag.
            NotificationDeliveryServiceProxy?.Dispose();
        }
    }
}
