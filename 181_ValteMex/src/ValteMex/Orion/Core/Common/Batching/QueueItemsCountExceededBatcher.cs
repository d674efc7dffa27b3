/*
 * Flushes the queued items before adding one that would push the count over the maximum. Example:
 * with a maximum of 3 and three items queued, a fourth item triggers a flush of those three.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Batching
{
	public class QueueItemsCountExceededBatcher<T> : Batcher<T>
	{
		private int maxQueueItemsCount;

		public QueueItemsCountExceededBatcher(int maxQueueItemsCount, Action<IList<T>> onFlush, bool async = false)
			: base(onFlush, async)
		{
			this.maxQueueItemsCount = maxQueueItemsCount;
		}

		protected override void FlushQueueByCondition(T item)
		{
			if (ItemsCount + 1 > maxQueueItemsCount)
			{
				Flush();
			}
		}
	}
}
