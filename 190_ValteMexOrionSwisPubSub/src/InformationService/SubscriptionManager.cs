/*
 * Provides one process-wide subscription manager together with the default collaborators it is
 * built from, each created lazily on first read. The static constructor only registers factories
 * and builds nothing. Each factory reaches its dependencies through the other Default properties,
 * so the chain resolves on demand rather than in the order the fields are assigned. Instance pulls
 * in the configuration, a fresh subscription factory, the subscription data access, the endpoint
 * address generator, the message bus connection provider and the notification delivery provider.
 * The subscription data access and the endpoint address generator share the same cached proxy
 * creator for the main poller.
 */
using ValteMex.Common.Threading;
using ValteMex.MessageBus.Contract;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.Swis.PubSub.MessageBus;

namespace ValteMex.Orion.Swis.PubSub.InformationService
{
    public static class SubscriptionManager
    {
        private static readonly LazyWithoutExceptionCache<ISubscriptionManager> LazyInstance;
        private static readonly LazyWithoutExceptionCache<ISwisConnectionProxyCreator> LazySwisConnectionProxyCreator;
        private static readonly LazyWithoutExceptionCache<ISubscriptionManagerConfiguration> LazySubscriptionManagerConfiguration;
        private static readonly LazyWithoutExceptionCache<ISwisSubscriptionDal> LazySwisSubscriptionDal;
        private static readonly LazyWithoutExceptionCache<IEndpointAddressGenerator> LazyEndpointAddressGenerator;
        private static readonly LazyWithoutExceptionCache<IMessageBusConnectionProvider> LazyMessageBusConnectionProvider;
        private static readonly LazyWithoutExceptionCache<INotificationDeliveryServiceProvider> LazyNotificationDeliveryServiceProvider;

        static SubscriptionManager()
        {
            LazyMessageBusConnectionProvider = new LazyWithoutExceptionCache<IMessageBusConnectionProvider>(
                () => new MessageBusConnectionProvider());

            // The configuration depends on the message bus connection provider, so both end up
            // sharing the single cached provider instance.
            LazySubscriptionManagerConfiguration = new LazyWithoutExceptionCache<ISubscriptionManagerConfiguration>(() =>
                new SubscriptionManagerConfiguration(DefaultMessageBusConnectionProvider));

            LazySwisConnectionProxyCreator = new LazyWithoutExceptionCache<ISwisConnectionProxyCreator>(
                () => SwisConnectionProxyPool.GetMainPollerSystemCreator());

            // The delivery provider is bound to the primary engine name, which is looked up once
            // when this value is first created.
            LazyNotificationDeliveryServiceProvider = new LazyWithoutExceptionCache<INotificationDeliveryServiceProvider>(
                () => new NotificationDeliveryServiceProvider(new EngineHelper().GetPrimaryEngineName()));

            LazyEndpointAddressGenerator = new LazyWithoutExceptionCache<IEndpointAddressGenerator>(
                () => new EndpointAddressGenerator(DefaultSwisConnectionProxyCreator));

            LazySwisSubscriptionDal = new LazyWithoutExceptionCache<ISwisSubscriptionDal>(
                () => new SwisSubscriptionDal(DefaultSwisConnectionProxyCreator));

            LazyInstance = new LazyWithoutExceptionCache<ISubscriptionManager>(() =>
            {
                new EngineHelper().GetPrimaryEngineName();

                // Fully qualified so the name binds to the implementation class rather than to
                // this static class of the same name.
                return new global::ValteMex.Orion.PubSub.Implementation.SubscriptionManager(
                    DefaultSubscriptionManagerConfiguration,
                    DefaultSubscriptionFactory,
                    DefaultSwisSubscriptionDal,
                    DefaultEndpointAddressGenerator,
                    DefaultMessageBusConnectionProvider,
                    DefaultNotificationDeliveryServiceProvider
                );
            });
        }

        public static ISubscriptionManager Instance => LazyInstance.Value;

        public static ISwisConnectionProxyCreator DefaultSwisConnectionProxyCreator => LazySwisConnectionProxyCreator.Value;

        public static ISubscriptionManagerConfiguration DefaultSubscriptionManagerConfiguration => LazySubscriptionManagerConfiguration.Value;

        /// <summary>
        /// Unlike the other defaults this is not cached: each read returns a new factory, so
        /// Instance gets its own.
        /// </summary>
        public static ISubscriptionFactory DefaultSubscriptionFactory => new SubscriptionFactory();

        public static ISwisSubscriptionDal DefaultSwisSubscriptionDal => LazySwisSubscriptionDal.Value;

        public static IEndpointAddressGenerator DefaultEndpointAddressGenerator => LazyEndpointAddressGenerator.Value;

        public static IMessageBusConnectionProvider DefaultMessageBusConnectionProvider => LazyMessageBusConnectionProvider.Value;

        public static INotificationDeliveryServiceProvider DefaultNotificationDeliveryServiceProvider => LazyNotificationDeliveryServiceProvider.Value;
    }
}
