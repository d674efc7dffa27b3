using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.Swis.PubSub.InformationService;
using ValteMex.Orion.Swis.PubSub.Publisher;
using Xunit;

namespace Swis.Tests
{
    public class PubSubTests
    {
        /// <summary>
        /// The information service's indication publisher, hosted on 127.0.0.1 over net.tcp.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PublisherHost : IIndicationPublisher
        {
            public readonly List<Indication> Received = new List<Indication>();
            public readonly ManualResetEventSlim Arrived = new ManualResetEventSlim();

            public void Publish(IList<Indication> indications)
            {
                lock (Received)
                    Received.AddRange(indications);
                Arrived.Set();
            }
        }

        [Fact]
        public void NotificationPublishedOverWcfReachesInformationServicePublisher()
        {
            var service = new PublisherHost();
            string address = "net.tcp://127.0.0.1:" + global::Shared.FreePort.OnLoopback() + "/ValteMex/InformationService/Orion/IndicationPublisher";
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IIndicationPublisher), new NetTcpBinding(), address);
            host.Open();
            InformationServiceConnectionProvider.PublisherToMainHostV3Url = address;
            try
            {
                // As the PubSubClient setting OverWcf configures it.
                PublisherClient.Static.Configuration.MessagingApproach = MessagingApproach.Wcf;

                PublisherClient.Instance.Publish(new Notification("System.InstanceCreated",
                    new Dictionary<string, object> { { "InstanceType", "Orion.Nodes" } },
                    new Dictionary<string, object> { { "NodeID", 7 } }));

                Assert.True(service.Arrived.Wait(TimeSpan.FromSeconds(20)));
                Indication indication = service.Received.Single();
                Assert.Equal("System.InstanceCreated", indication.IndicationType);
                Assert.Equal("Orion.Nodes", indication.IndicationProperties["InstanceType"]);
                Assert.Equal(7, indication.SourceInstanceProperties["NodeID"]);
            }
            finally
            {
                InformationServiceConnectionProvider.PublisherToMainHostV3Url = null;
                host.Close();
            }
        }

        [Fact]
        public void LazySubscriptionManagerIsBuiltOverSwisOnItsFirstUse()
        {
            int port = global::Shared.FreePort.OnLoopback();
            InformationServiceConnectionProvider.SwisConnectionPort = port;
            using (var swis = new SwisHost(port, "/ValteMex/InformationService/v3/Orion/certificate"))
            {
                var manager = new SubscriptionManagerLazy();
                Assert.Null(swis.LastUser);

                // The first call builds the manager: the primary engine's name and this engine's id
                // are read from the main poller's SWIS (the database fallback has no server here),
                // then the stored subscriptions are asked for the id's endpoint addresses.
                Assert.False(manager.SubscriptionExists(new SubscriptionId("Tests", "NodeCreated")));
                Assert.Equal("SYSTEM", swis.LastUser);
            }
        }

        [Fact]
        public void BufferedPublishOnAFullBufferEndsWhenTheCallerCancels()
        {
            var lease = new BufferedPublisherLease(new BoundedBuffer<INotification>(1), CancellationToken.None);
            var notification = new Notification("System.InstanceCreated", new Dictionary<string, object>(), new Dictionary<string, object>());
            lease.Publish(notification);

            Task publish = lease.PublishAsync(notification, new CancellationToken(true));
            Assert.IsAssignableFrom<OperationCanceledException>(Record.Exception(() => publish.Wait(TimeSpan.FromSeconds(5)))?.InnerException);
        }
    }
}
