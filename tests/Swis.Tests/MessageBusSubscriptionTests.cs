using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.MessageBus.Contract;
using ValteMex.MessageBus.Models;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.Swis.PubSub.InformationService;
using ValteMex.Orion.Swis.PubSub.MessageBus;
using Xunit;

namespace Swis.Tests
{
    public class MessageBusSubscriptionTests : IClassFixture<RabbitMqFixture>
    {
        /// <summary>
        /// The information service's part: it keeps the subscriptions and names each one's
        /// endpoint after the engine it runs on.
        /// </summary>
        private sealed class InformationServiceSubscriptions : ISwisSubscriptionDal, IEndpointAddressGenerator
        {
            public readonly ConcurrentDictionary<string, SwisSubscription> Subscriptions = new ConcurrentDictionary<string, SwisSubscription>();

            public void UpsertSubscription(SwisSubscription swisSubscription) => Subscriptions[swisSubscription.EndpointAddress] = swisSubscription;
            public void DeleteSubscription(string endpointAddress) => Subscriptions.TryRemove(endpointAddress, out _);
            public bool SubscriptionExists(string endpointAddress) => Subscriptions.ContainsKey(endpointAddress);
            public string GetEndpointAddress(SubscriptionId subscriptionId, Type subscriptionType) => subscriptionId + "@Engine_1/tests";
            public List<string> GetEndpointAddresses(SubscriptionId subscriptionId) => new List<string> { GetEndpointAddress(subscriptionId, null) };
        }

        /// <summary>The high-availability pool's part: the bus runs on this machine.</summary>
        private sealed class ThisMachine : IMessageBusTopologyProvider
        {
            public IReadOnlyCollection<string> GetHostAddresses() => new[] { "127.0.0.1" };
            public event EventHandler<EventArgs> HostAddressesChanged { add { } remove { } }
        }

        private sealed class Subscriber : ISubscriber
        {
            public readonly BlockingCollection<Notification> Received = new BlockingCollection<Notification>();

            public Task OnNotificationAsync(Notification notification)
            {
                Received.Add(notification);
                return Task.CompletedTask;
            }
        }

        /// <summary>The bus is down at the first open and up from then on.</summary>
        private sealed class DownAtFirstOpen : IMessageBusConnectionProvider
        {
            private readonly IMessageBusConnectionProvider bus;
            private int opens;

            public DownAtFirstOpen(IMessageBusConnectionProvider bus) => this.bus = bus;
            public QueueConnection OpenConnection() => Interlocked.Increment(ref opens) == 1 ? throw new InvalidOperationException("bus down") : bus.OpenConnection();
            public bool CanConnectToMessageBus() => bus.CanConnectToMessageBus();
        }

        private readonly RabbitMqFixture rabbit;

        public MessageBusSubscriptionTests(RabbitMqFixture rabbit)
        {
            this.rabbit = rabbit;
        }

        [Fact]
        public void SubscriptionOverMessageBusReceivesIndicationsFromItsQueue()
        {
            var informationService = new InformationServiceSubscriptions();
            var busProvider = new MessageBusConnectionProvider(new ThisMachine(), "guest", "guest", rabbit.Port);
            var subscriber = new Subscriber();
            var id = new SubscriptionId("Tests", "NodeCreated");

            using (var manager = new ValteMex.Orion.PubSub.Implementation.SubscriptionManager(new SubscriptionManagerConfiguration(busProvider),
                new SubscriptionFactory(), informationService, informationService, busProvider, new NotificationDeliveryServiceProvider()))
            using (QueueConnection informationServiceBus = busProvider.OpenConnection())
            {
                manager.Subscribe(id, subscriber, new SubscriberConfiguration { SubscriptionQuery = "SUBSCRIBE System.InstanceCreated" });

                SwisSubscription subscription = Assert.Single(informationService.Subscriptions.Values);
                Assert.Equal("MessageBus", subscription.Binding);
                Assert.Equal("Json", subscription.DataFormat);
                Assert.False(informationServiceBus.IsQueueMissing(subscription.EndpointAddress));

                // The information service delivers an indication into the subscription's queue.
                using (MessageQueue queue = informationServiceBus.CreateQueue(subscription.EndpointAddress, new MessageQueueOptions()))
                    Assert.True(queue.PublishAsync(new Indication
                    {
                        IndicationType = "System.InstanceCreated",
                        IndicationProperties = new PropertyBag { { "InstanceType", "Orion.Nodes" } },
                        SourceInstanceProperties = new PropertyBag { { "NodeID", 7 } }
                    }, CancellationToken.None).Result);

                Assert.True(subscriber.Received.TryTake(out Notification notification, TimeSpan.FromSeconds(20)));
                Assert.Equal(id, notification.SubscriptionId);
                Assert.Equal("System.InstanceCreated", notification.IndicationType);
                Assert.Equal("Orion.Nodes", notification.IndicationProperties["InstanceType"]);
                Assert.Equal(7L, notification.SourceInstanceProperties["NodeID"]);

                manager.Unsubscribe(id);
                Assert.Empty(informationService.Subscriptions);
                Assert.True(informationServiceBus.IsQueueMissing(subscription.EndpointAddress));
            }
        }

        [Fact]
        public void SubscribeOverMessageBusSucceedsOnceTheBusIsBackAfterAFailedFirstOpen()
        {
            var informationService = new InformationServiceSubscriptions();
            var busProvider = new MessageBusConnectionProvider(new ThisMachine(), "guest", "guest", rabbit.Port);
            var id = new SubscriptionId("Tests", "NodeCreated");
            var configuration = new SubscriberConfiguration { SubscriptionQuery = "SUBSCRIBE System.InstanceCreated" };

            using (var manager = new ValteMex.Orion.PubSub.Implementation.SubscriptionManager(new SubscriptionManagerConfiguration(busProvider),
                new SubscriptionFactory(), informationService, informationService, new DownAtFirstOpen(busProvider), new NotificationDeliveryServiceProvider()))
            {
                Assert.Throws<InvalidOperationException>(() => manager.Subscribe(id, new Subscriber(), configuration));
                manager.Subscribe(id, new Subscriber(), configuration);
                Assert.Single(informationService.Subscriptions);
            }
        }
    }
}
