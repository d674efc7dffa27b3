using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Castle.Windsor;
using ValteMex.Orion.LogMgmt.Shared;
using ValteMex.Orion.LogMgmt.Shared.IoC;
using ValteMex.Orion.LogMgmt.Shared.Utility;
using Xunit;

namespace LogMgmt.Tests
{
    public class SharedUtilityTests
    {
        // The log-management host installs this part into its Windsor container and resolves from it.
        private static IWindsorContainer HostContainer()
        {
            var container = new WindsorContainer();
            Installer.Install(container);
            return container;
        }

        [Fact]
        public void DnsLookupsAreCachedAndDropLoopbackAddresses()
        {
            var dns = HostContainer().Resolve<IDnsWrapper>();

            Assert.Equal(new[] { "10.1.2.3" }, dns.GetHostAddressStrings("10.1.2.3", true));
            Assert.True(dns.CacheContains("10.1.2.3"));

            // localhost resolves to loopback only, which the default settings leave out.
            Assert.Empty(dns.GetHostAddresses("localhost", true));
            Assert.True(dns.CacheContains("localhost"));
        }

        [Fact]
        public void LoopbackAddressesStayWhenTheSettingsKeepThem()
        {
            var dns = new DnsWrapper(new KeepAllSettings());

            Assert.Contains("127.0.0.1", dns.GetHostAddressStrings("localhost", false));
        }

        [Fact]
        public async Task FailedLookupIsCachedOnlyOnTheSynchronousPath()
        {
            var dns = new DnsWrapper(new SharedSettings());

            await Assert.ThrowsAsync<SocketException>(() => dns.GetHostAddressesAsync("no-such-host.invalid", true));
            Assert.False(dns.CacheContains("no-such-host.invalid"));

            Assert.Empty(dns.GetHostAddresses("no-such-host.invalid", true));
            Assert.True(dns.CacheContains("no-such-host.invalid"));
        }

        [Fact]
        public void AccumulatorFromTheFactoryKeepsTheLastSamples()
        {
            var factory = HostContainer().Resolve<IStatisticsAccumulatorFactory>();
            var accumulator = factory.Create<int>(4);

            accumulator.Add(1);
            accumulator.Add(2);
            Assert.Equal(0.0, accumulator.AverageValue);

            foreach (var value in new[] { 3, 4, 5, 6 })
                accumulator.Add(value);

            Assert.Equal(4, accumulator.TotalSamples);
            Assert.Equal(6, accumulator.CurrentValue);
            Assert.Equal(4.5, accumulator.AverageValue);
            factory.Release(accumulator);
        }

        [Fact]
        public void RatesLeaveOutTheOldestSample()
        {
            var clock = new SteppingClock(TimeSpan.FromSeconds(2));
            var accumulator = new StatisticsAccumulator<int>(4, clock);

            accumulator.Add(10);
            accumulator.Add(20);
            Assert.Equal(0.0, accumulator.ValuePerSecond);

            accumulator.Add(30);

            Assert.Equal(12.5, accumulator.ValuePerSecond);
            Assert.Equal(5.0, accumulator.ChangeInValuePerSecond);
            Assert.Equal(TimeSpan.FromSeconds(4), accumulator.TotalTime);
        }

        private class KeepAllSettings : ISharedSettings
        {
            public TimeSpan DnsPrelookupInterval => TimeSpan.FromMinutes(1);
            public bool ExcludeNonroutableIps => false;
        }

        private class SteppingClock : IDateTimeProvider
        {
            private readonly TimeSpan step;
            private DateTime now = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            public SteppingClock(TimeSpan step) { this.step = step; }

            public DateTime UtcNow => now += step;
        }
    }
}
