using System;
using System.IO;
using System.Linq;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using ValteMex.SharedCommunication.Contracts.Utils;
using ValteMex.SharedCommunication.Utils;

namespace ValteMex.SharedCommunication.RateLimiter
{
    /// <summary>
    /// A limiter's state is a file named after the limiter, so every process on the machine that
    /// opens the same name meets on the same requests.
    /// </summary>
    public class CrossProcessRateLimiterFactory : ICrossProcessRateLimiterFactory
    {
        private readonly IDateTime dateTime;
        private readonly Lazy<string> directory;

        public CrossProcessRateLimiterFactory(IDateTime dateTime, IKernelObjectsPrivilegesChecker privilegesChecker)
        {
            this.dateTime = dateTime ?? throw new ArgumentNullException(nameof(dateTime));
            if (privilegesChecker == null)
            {
                throw new ArgumentNullException(nameof(privilegesChecker));
            }

            directory = new Lazy<string>(() =>
            {
                var path = privilegesChecker.CanCreateGlobalObjects()
                    ? KernelObjectsPrivilegesChecker.GlobalDirectory
                    : KernelObjectsPrivilegesChecker.LocalDirectory;
                Directory.CreateDirectory(Path.Combine(path, "RateLimiter"));
                return Path.Combine(path, "RateLimiter");
            });
        }

        public IRateLimiter OpenOrCreate(string name, TimeSpan limitationPeriod, int requestsLimit)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Rate limiter name must be nonempty", nameof(name));
            }

            // Identifiers are Base64 hashes, so '/' must not reach the file system.
            var invalid = Path.GetInvalidFileNameChars();
            var fileName = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());

            return new CrossProcessRateLimiter(name, Path.Combine(directory.Value, fileName), limitationPeriod, requestsLimit, dateTime);
        }
    }
}
