using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Installers;
using ValteMex.Netflow.Common.IPGroupSynchronization;
using Xunit;

namespace Netflow.Tests
{
    public class IpGroupSynchronizationTests
    {
        [Fact]
        public void Runner_FromTheInstaller_GathersRequestsAndPostponesTheSynchronization()
        {
            using (var container = new WindsorContainer())
            {
                container.Install(new CommonInstaller());
                // The NetFlow host registers its SWIS proxy provider; this test does that part.
                container.Register(Component.For<ISWISProxyProvider>().ImplementedBy<SwisProxyProviderService>());

                var runner = container.Resolve<IIpGroupSynchronizationRunner>();
                var requests = (SynchronizationRequestsStore)container.Resolve<ISynchronizationRequestsStore>();
                var timer = container.Resolve<IDelayedIpGroupSynchronizationTimer>();

                runner.RunDelayedSynchronization();
                runner.RunDelayedSynchronization();

                // Both indications wait in one batch for the timer's delay (the setting's default
                // minute), so no synchronization has started yet.
                Assert.Equal(2, requests.NumberOfRequestsInBatch);
                Assert.Equal(System.TimeSpan.FromMinutes(1), timer.Interval);
            }
        }
    }
}
