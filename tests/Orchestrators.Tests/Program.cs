using System;
using ValteMex.SharedCommunication.RateLimiter;
using ValteMex.SharedCommunication.Utils;

namespace Orchestrators.Tests
{
    /// <summary>
    /// The second process of the rate-limiter test: another poller asking the same named limiter
    /// for one request. Prints whether it was granted.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var limiter = new CrossProcessRateLimiterFactory(new PlatformDateTime(), new KernelObjectsPrivilegesChecker())
                .OpenOrCreate(args[0], TimeSpan.Parse(args[1]), int.Parse(args[2]));
            Console.WriteLine(limiter.ProcessRequestWithRateLimiter(0, TimeSpan.Zero, null).Result);
            return 0;
        }
    }
}
