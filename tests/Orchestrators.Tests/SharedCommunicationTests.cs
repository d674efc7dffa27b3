using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.SharedCommunication.Contracts.Utils;
using ValteMex.SharedCommunication.DataCache;
using ValteMex.SharedCommunication.RateLimiter;
using ValteMex.SharedCommunication.Utils;
using Xunit;

namespace Orchestrators.Tests
{
    public class SharedCommunicationTests
    {
        private static CrossProcessRateLimiterFactory NewLimiterFactory()
            => new CrossProcessRateLimiterFactory(new PlatformDateTime(), new KernelObjectsPrivilegesChecker());

        private static string[] RunOtherProcesses(int count, string name, TimeSpan period, int limit)
        {
            var exe = typeof(Program).Assembly.Location;
            var onMono = Type.GetType("Mono.Runtime") != null;
            var processes = Enumerable.Range(0, count).Select(_ => Process.Start(
                new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + $"\"{name}\" {period} {limit}")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                })).ToList();
            return processes.Select(p =>
            {
                var output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                p.Dispose();
                return output;
            }).ToArray();
        }

        [Fact]
        public async Task RateLimiterOfOneNameIsSharedWithOtherProcesses()
        {
            // Base64 identifiers hold '/', as the orchestrator clients' hashed names do.
            var name = "limiter/" + Guid.NewGuid().ToString("N") + "+=";
            var period = TimeSpan.FromMinutes(1);

            // Four pollers at once against a limit of three: exactly three are let through.
            Assert.Equal(3, RunOtherProcesses(4, name, period, 3).Count(o => o == "True"));

            var limiter = NewLimiterFactory().OpenOrCreate(name, period, 3);
            var limitReached = 0;
            Assert.False(await limiter.ProcessRequestWithRateLimiter(2, TimeSpan.FromSeconds(5), () => limitReached++));
            // The slots free only after a minute, beyond the maximum wait, so it gives up at once.
            Assert.Equal(1, limitReached);
        }

        [Fact]
        public async Task RateLimiterWaitsForTheWindowToMoveWhenRetriesAndWaitAllow()
        {
            var name = Guid.NewGuid().ToString("N");
            var period = TimeSpan.FromMilliseconds(500);
            var first = NewLimiterFactory().OpenOrCreate(name, period, 1);
            var second = NewLimiterFactory().OpenOrCreate(name, period, 1);

            Assert.True(await first.ProcessRequestWithRateLimiter(0, TimeSpan.Zero, null));
            var limitReached = 0;
            Assert.False(await second.ProcessRequestWithRateLimiter(0, TimeSpan.FromSeconds(5), () => limitReached++));

            var stopwatch = Stopwatch.StartNew();
            Assert.True(await second.ProcessRequestWithRateLimiter(1, TimeSpan.FromSeconds(5), () => limitReached++));
            Assert.Equal(2, limitReached);
            Assert.InRange(stopwatch.Elapsed, TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(4));
        }

        [Fact]
        public async Task LimitOrPeriodOfZeroMeansUnlimited()
        {
            var limiter = NewLimiterFactory().OpenOrCreate(Guid.NewGuid().ToString("N"), TimeSpan.Zero, 1);
            for (var i = 0; i < 3; i++)
            {
                Assert.True(await limiter.ProcessRequestWithRateLimiter(0, TimeSpan.Zero, () => throw new InvalidOperationException()));
            }
        }

        [Fact]
        public async Task CachedValueIsSharedByNameUntilItsTimeToLivePasses()
        {
            var clock = new SteppingClock();
            var factory = new SingleProcessDataCacheFactory(clock);
            var name = Guid.NewGuid().ToString("N");
            var calls = 0;
            Func<Task<string>> get = () => Task.FromResult("value " + ++calls);

            Assert.Equal("value 1", await factory.CreateCache<string>(name, TimeSpan.FromMinutes(1)).GetDataAsync(get));
            clock.UtcNow += TimeSpan.FromSeconds(59);
            Assert.Equal("value 1", await factory.CreateCache<string>(name, TimeSpan.FromMinutes(1)).GetDataAsync(get));
            clock.UtcNow += TimeSpan.FromSeconds(1);
            Assert.Equal("value 2", await factory.CreateCache<string>(name, TimeSpan.FromMinutes(1)).GetDataAsync(get));

            // A time to live of zero, the orchestrators' default, keeps nothing.
            Assert.Equal("value 3", await factory.CreateCache<string>(name, TimeSpan.Zero).GetDataAsync(get));
            Assert.Equal("value 4", await factory.CreateCache<string>(name, TimeSpan.Zero).GetDataAsync(get));
        }

        [Fact]
        public async Task SetDataReplacesTheValueAndAFailedGetKeepsNothing()
        {
            var clock = new SteppingClock();
            var cache = new SingleProcessDataCacheFactory(clock).CreateCache<string>(Guid.NewGuid().ToString("N"), TimeSpan.FromMinutes(1));

            await Assert.ThrowsAsync<InvalidOperationException>(() => cache.GetDataAsync(() => throw new InvalidOperationException()));
            Assert.Equal("fetched", await cache.GetDataAsync(() => Task.FromResult("fetched")));

            await cache.SetDataAsync("set");
            Assert.Equal("set", await cache.GetDataAsync(() => Task.FromResult("fetched again")));
        }

        private class SteppingClock : IDateTime
        {
            public DateTime UtcNow { get; set; } = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }
    }
}
