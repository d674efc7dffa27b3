using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    /// <summary>
    /// Publishes notifications through a publisher leased from the provider for each call.
    /// Instance publishes with the process-wide configuration (Static.Configuration, from the
    /// PubSub settings); the host sets its MessageBusProvider.
    /// </summary>
    public sealed class PublisherClient : IPublisherManager
    {
        private static readonly Lazy<PublisherClient> instance =
            new Lazy<PublisherClient>(() => new PublisherClient(new OrionPublisherProvider(Static.Configuration)));

        private readonly IPublisherServiceProvider provider;

        public PublisherClient(IPublisherServiceProvider provider)
        {
            this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        public static IPublisherManager Instance => instance.Value;

        public void Publish(INotification notification)
        {
            using (IPublisherService publisher = provider.GetPublisher())
                publisher.Publish(notification);
        }

        public void Publish(IReadOnlyCollection<INotification> notifications)
        {
            using (IPublisherService publisher = provider.GetPublisher())
                publisher.Publish(notifications);
        }

        public async Task PublishAsync(INotification notification, CancellationToken cancel = default)
        {
            using (IPublisherService publisher = provider.GetPublisher())
                await publisher.PublishAsync(notification, cancel).ConfigureAwait(false);
        }

        public async Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel = default)
        {
            using (IPublisherService publisher = provider.GetPublisher())
                await publisher.PublishAsync(notifications, cancel).ConfigureAwait(false);
        }

        public static class Static
        {
            private static readonly Lazy<OrionPublisherConfiguration> configuration = new Lazy<OrionPublisherConfiguration>(() =>
                new OrionPublisherConfiguration
                {
                    MessagingApproach = PubSubSettings.Instance.PubSubClient == PubSubClientConfiguration.OverWcf
                        ? MessagingApproach.Wcf
                        : MessagingApproach.MessageBus,
                    BufferCapacity = PubSubSettings.Instance.PublisherClientBufferCapacity,
                    IndicationPublisherCreator = new InformationServicePublisherCreator()
                });

            public static OrionPublisherConfiguration Configuration => configuration.Value;
        }
    }
}
