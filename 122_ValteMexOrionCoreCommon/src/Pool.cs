/*
 * Bounded stack of idle items, each stamped with the UTC time it was returned. Take gives back the
 * most recently returned item, and TakeOlder drains stale items from the oldest end.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
	internal class Pool<T> where T: class
	{
		private readonly List<PoolItem> items;
		private readonly int maxCount;

		public Pool(int maxCount)
		{
			items = new List<PoolItem>(maxCount);
			this.maxCount = maxCount;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public T Take()
		{
			if (Count == 0) {
				return null;
			}

			int lastItemIndex = Count - 1;
			var item = items[lastItemIndex];
			items.RemoveAt(lastItemIndex);

			return item.Channel;
		}

		public IEnumerable<T> TakeOlder(DateTime olderThan)
		{
			// Items are appended on return, so index 0 is the oldest. Each item is removed only
			// after it is yielded, as the caller enumerates.
			while (Count > 0 && items[0].LastUsage <= olderThan)
			{
				yield return items[0].Channel;
				items.RemoveAt(0);
			}
		}

		public bool Return(T item)
		{
			// When the pool is full the item is refused and stays with the caller; with maxCount
			// 2, a third Return gives false.
			if (Count >= maxCount) {
				return false;
			}

			items.Add(new PoolItem(item));
			return true;
		}

		private struct PoolItem
		{
			public T Channel;
			public DateTime LastUsage;

			public PoolItem(T item)
			{
				Channel = item;
				LastUsage = DateTime.UtcNow;
			}
		}
	}
}
