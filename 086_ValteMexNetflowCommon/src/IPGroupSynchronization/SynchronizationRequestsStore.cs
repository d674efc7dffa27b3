/*
 * Collects change requests into a batch, recording when the first and latest arrived and how many
 * came in, so a caller can tell how long the batch has been building. All state changes and reads
 * of the times happen under one lock.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
	using System;

	using ValteMex.Netflow.Common.Interfaces;

	public class SynchronizationRequestsStore : ISynchronizationRequestsStore
	{
		private readonly ITimeProvider timeProvider;

		private readonly object storeLock = new object();

		private DateTime? firstRequestTime = null;
		private DateTime? lastRequestTime = null;

		public int NumberOfRequestsInBatch { get; private set; }

		public SynchronizationRequestsStore(ITimeProvider timeProvider)
		{
			this.timeProvider = timeProvider;
			this.NumberOfRequestsInBatch = 0;
		}

		public void RememberRequest()
		{
			lock (storeLock)
			{
				var currentTime = this.timeProvider.UtcNow;

				if (this.firstRequestTime == null)
				{
					this.firstRequestTime = currentTime;
				}

				this.NumberOfRequestsInBatch++;
				this.lastRequestTime = currentTime;
			}
		}

		public void Clear()
		{
			lock (storeLock)
			{
				this.firstRequestTime = null;
				this.lastRequestTime = null;
				this.NumberOfRequestsInBatch = 0;
			}
		}

		/// <summary>
		/// For example, requests at t=0s, 20s and 45s give 45 seconds, while a single request, or
		/// none since Clear, gives zero.
		/// </summary>
		public TimeSpan GetWaitingTime()
		{
			lock (storeLock)
			{
				if (firstRequestTime.HasValue == false || lastRequestTime.HasValue == false)
				{
					return TimeSpan.Zero;
				}

				return lastRequestTime.Value - firstRequestTime.Value;
			}
		}
	}
}
