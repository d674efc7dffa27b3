/*
 * Calls the batcher's Flush from a timer every interval, starting one interval after construction
 * and stopping when disposed; Flush can also be called directly.
 */
using System;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Batching
{
	public class PeriodicFlusher<T> : IDisposable
	{
		private Timer timer;
		private IBatcher<T> batcher;

		public PeriodicFlusher(IBatcher<T> batcher, TimeSpan flushInterval)
		{
			this.batcher = batcher;
			timer = new Timer(x => Flush(), null, flushInterval, flushInterval);
		}

		public void Flush()
		{
			batcher.Flush();
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
