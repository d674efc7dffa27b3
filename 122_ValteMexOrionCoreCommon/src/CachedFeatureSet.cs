using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Keeps the last loaded FeatureSet for CacheDuration. An older (or cleared) set is reloaded in
	/// the background: a reader waits up to UpdateTimeout for it and otherwise gets the older set.
	/// Until the first load has finished a reader waits up to InitialTimeout; a first load that
	/// fails or times out throws to the reader.
	/// </summary>
	public class CachedFeatureSet
	{
		private readonly Func<FeatureSet> loader;
		private readonly Log log;
		private readonly object sync = new object();
		private FeatureSet features;
		private DateTime loadedAt = DateTime.MinValue;
		private Task<FeatureSet> loading;

		public CachedFeatureSet(Func<FeatureSet> loader, Log log)
		{
			if (loader == null)
				throw new ArgumentNullException(nameof(loader));

			this.loader = loader;
			this.log = log ?? new Log();
			CacheDuration = TimeSpan.FromMinutes(1);
			UpdateTimeout = TimeSpan.FromSeconds(4);
			InitialTimeout = Timeout.InfiniteTimeSpan;
		}

		public TimeSpan CacheDuration { get; set; }

		public TimeSpan UpdateTimeout { get; set; }

		public TimeSpan InitialTimeout { get; set; }

		/// <summary>
		/// Starts the first load without waiting for it.
		/// </summary>
		public void Init()
		{
			lock (sync)
			{
				StartLoad();
			}
		}

		/// <summary>
		/// Marks the kept set as out of date; the next reader starts a reload.
		/// </summary>
		public void Clear()
		{
			lock (sync)
			{
				loadedAt = DateTime.MinValue;
			}
		}

		public FeatureSet Features
		{
			get
			{
				Task<FeatureSet> task;
				FeatureSet current;
				lock (sync)
				{
					current = features;
					if (current != null && DateTime.UtcNow - loadedAt < CacheDuration)
						return current;

					task = StartLoad();
				}

				try
				{
					if (task.Wait(current == null ? InitialTimeout : UpdateTimeout))
						return task.Result;
				}
				catch (AggregateException ex)
				{
					if (current == null)
						throw ex.InnerException ?? ex;

					log.Warn("Unable to reload features, the previous ones are used.", ex.InnerException ?? ex);
					return current;
				}

				if (current == null)
					throw new TimeoutException("Features were not loaded in time.");

				log.Debug("Features are still being reloaded, the previous ones are used.");
				return current;
			}
		}

		private Task<FeatureSet> StartLoad()
		{
			if (loading == null || loading.IsCompleted)
			{
				loading = Task.Run(() =>
				{
					FeatureSet loaded = loader();
					lock (sync)
					{
						features = loaded;
						loadedAt = DateTime.UtcNow;
					}
					return loaded;
				});
			}
			return loading;
		}
	}
}
