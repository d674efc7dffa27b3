/*
 * Caches one reference value and reloads it through the refresh delegate when nothing is cached or
 * the interval has passed. Reads and timestamp changes share one lock, so concurrent callers wait
 * for a single refresh. Invalidate resets the timestamp, so the next Get reloads.
 */
using System;
using ValteMex.Common.Utility;

namespace ValteMex.Orion.Core.Common.Internals
{
	internal sealed class CacheWithExpiration<T>
		where T : class
	{
		private readonly int cacheIntervalInSeconds;
		private T element;
		private readonly Func<T> refreshFunc;
		private readonly Func<DateTime> getCurrentTime;
		private DateTime lastUpdateTime = DateTime.MinValue;
		private readonly object elementLock = new object();

		public CacheWithExpiration(int cacheIntervalInSeconds, Func<T> refreshFunc)
			: this(cacheIntervalInSeconds, refreshFunc, () => DateTime.Now) { }

		internal CacheWithExpiration(int cacheIntervalInSeconds, Func<T> refreshFunc, Func<DateTime> currentTimeFunc)
		{
			ParameterCheck.IsNotNull(refreshFunc, nameof(refreshFunc));
			ParameterCheck.IsNotNull(currentTimeFunc, nameof(currentTimeFunc));
			this.cacheIntervalInSeconds = cacheIntervalInSeconds;
			this.refreshFunc = refreshFunc;
			getCurrentTime = currentTimeFunc;
		}

		public T Get()
		{
			lock (elementLock)
			{
				// The value expires only when the current time is strictly later than the last
				// update plus the interval: with 60 s, an update at t=0 is reused at t=60 and
				// refreshed at t=61. A null from the refresh delegate counts as nothing cached, so
				// each Get calls it again.
				if (!(ReferenceEquals(element, null)) && !(getCurrentTime() > lastUpdateTime.AddSeconds(cacheIntervalInSeconds)))
				{
					return element;
				}
				element = refreshFunc();
				lastUpdateTime = getCurrentTime();
				return element;
			}
		}

		public void Invalidate()
		{
			SetLastCacheUpdateTime(DateTime.MinValue);
		}

		internal void SetLastCacheUpdateTime(DateTime lastCacheUpdateTime)
		{
			lock (elementLock)
			{
				lastUpdateTime = lastCacheUpdateTime;
			}
		}
	}
}
