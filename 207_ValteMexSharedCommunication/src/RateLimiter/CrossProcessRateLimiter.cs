using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using ValteMex.SharedCommunication.Contracts.Utils;

namespace ValteMex.SharedCommunication.RateLimiter
{
    /// <summary>
    /// Sliding window: the file holds the UTC ticks of the requests granted within the last period.
    /// A named mutex guards it among the threads of this process (Mono keeps named objects within
    /// the process), a lock on the file among processes.
    /// </summary>
    internal class CrossProcessRateLimiter : IRateLimiter
    {
        private static readonly TimeSpan LockRetryDelay = TimeSpan.FromMilliseconds(10);

        private readonly string mutexName;
        private readonly string filePath;
        private readonly TimeSpan limitationPeriod;
        private readonly int requestsLimit;
        private readonly IDateTime dateTime;

        public CrossProcessRateLimiter(string name, string filePath, TimeSpan limitationPeriod, int requestsLimit, IDateTime dateTime)
        {
            mutexName = "ValteMex.SharedCommunication.RateLimiter." + name;
            this.filePath = filePath;
            this.limitationPeriod = limitationPeriod;
            this.requestsLimit = requestsLimit;
            this.dateTime = dateTime;
        }

        public async Task<bool> ProcessRequestWithRateLimiter(int retries, TimeSpan maxWait, Action limitReached)
        {
            // A limit or period of zero or less means unlimited.
            if (requestsLimit <= 0 || limitationPeriod <= TimeSpan.Zero)
            {
                return true;
            }

            var waitLeft = maxWait > TimeSpan.Zero ? maxWait : TimeSpan.Zero;
            for (var attempt = 0; ; attempt++)
            {
                var wait = TryTakeSlot();
                if (wait == null)
                {
                    return true;
                }

                limitReached?.Invoke();
                // No slot frees before the wait is over, so waiting less than that is pointless.
                if (attempt >= retries || wait.Value > waitLeft)
                {
                    return false;
                }

                waitLeft -= wait.Value;
                await Task.Delay(wait.Value).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns null when a slot was taken, else how long until the oldest request leaves the
        /// window.
        /// </summary>
        private TimeSpan? TryTakeSlot()
        {
            using (var mutex = new Mutex(false, mutexName))
            {
                mutex.WaitOne();
                try
                {
                    using (var file = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        LockFile(file);
                        try
                        {
                            var now = dateTime.UtcNow;
                            var granted = Read(file).Where(t => now.Ticks - t < limitationPeriod.Ticks).ToList();
                            if (granted.Count >= requestsLimit)
                            {
                                return TimeSpan.FromTicks(granted.Min() + limitationPeriod.Ticks - now.Ticks);
                            }

                            granted.Add(now.Ticks);
                            Write(file, granted);
                            return null;
                        }
                        finally
                        {
                            file.Unlock(0, 1);
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        private static void LockFile(FileStream file)
        {
            while (true)
            {
                try
                {
                    file.Lock(0, 1);
                    return;
                }
                catch (IOException)
                {
                    // Held by another process for the few moments of its read and write.
                    Thread.Sleep(LockRetryDelay);
                }
            }
        }

        private static List<long> Read(FileStream file)
        {
            var ticks = new List<long>();
            file.Position = 0;
            var reader = new BinaryReader(file);
            while (file.Length - file.Position >= sizeof(long))
            {
                ticks.Add(reader.ReadInt64());
            }

            return ticks;
        }

        private static void Write(FileStream file, List<long> ticks)
        {
            file.SetLength(0);
            var writer = new BinaryWriter(file);
            foreach (var t in ticks)
            {
                writer.Write(t);
            }

            writer.Flush();
        }
    }
}
