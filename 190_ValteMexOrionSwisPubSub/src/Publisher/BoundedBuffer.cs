/*
 * Implements a fixed-capacity, thread-safe queue of notification batches that blocks producers
 * when full and consumers when empty. Two semaphores track slots. A producer takes a free slot,
 * adds its batch under the lock and signals a used slot, and the consumer does the reverse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    internal sealed class BoundedBuffer<T> : IDisposable
    {
        private readonly object SyncRoot = new object();

        /// <summary>
        /// Counts empty slots; it starts at capacity and is what producers wait on.
        /// </summary>
        private readonly SemaphoreSlim Free;
        /// <summary>
        /// Counts filled slots; it starts at zero and is what DequeueAsync waits on.
        /// </summary>
        private readonly SemaphoreSlim Used;

        /// <summary>
        /// Each entry is one batch, so capacity limits batches rather than notifications: with
        /// capacity 2, a batch of 100 plus a single item fill it and a third enqueue waits.
        /// </summary>
        private readonly Queue<IReadOnlyCollection<T>> Items;

        public BoundedBuffer(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), capacity, "Capacity can't be 0 or negative value");
            }

            Free = new SemaphoreSlim(capacity, capacity);
            Used = new SemaphoreSlim(0, capacity);
            Items = new Queue<IReadOnlyCollection<T>>(capacity);
        }

        public void Enqueue(T item, CancellationToken cancel)
        {
            Free.Wait(cancel);
            try
            {
                // The lock is still needed because several producers and the consumer can hold
                // semaphore slots at the same time, and Queue is not thread-safe.
                lock (SyncRoot)
                {
                    // A single item is wrapped in a one-element array so it occupies one slot like
                    // any batch.
                    Items.Enqueue(new[] { item });
                }
            }
            finally
            {
                Used.Release(1);
            }
        }

        public async Task EnqueueAsync(T item, CancellationToken cancel)
        {
            await Free.WaitAsync(cancel).ConfigureAwait(false);
            try
            {
                lock (SyncRoot)
                {
                    Items.Enqueue(new[] { item });
                }
            }
            finally
            {
                Used.Release(1);
            }
        }

        public void Enqueue(IReadOnlyCollection<T> items, CancellationToken cancel)
        {
            Free.Wait(cancel);
            try
            {
                lock (SyncRoot)
                {
                    Items.Enqueue(items);
                }
            }
            finally
            {
                Used.Release(1);
            }
        }

        public async Task EnqueueAsync(IReadOnlyCollection<T> items, CancellationToken cancel)
        {
            await Free.WaitAsync(cancel).ConfigureAwait(false);
            try
            {
                lock (SyncRoot)
                {
                    Items.Enqueue(items);
                }
            }
            finally
            {
                Used.Release(1);
            }
        }

        public async Task<IReadOnlyCollection<T>> DequeueAsync(CancellationToken cancel)
        {
            await Used.WaitAsync(cancel).ConfigureAwait(false);
            try
            {
                lock (SyncRoot)
                {
                    return Items.Dequeue();
                }
            }
            finally
            {
                Free.Release(1);
            }
        }

        void IDisposable.Dispose()
        {
            using (Free)
            using (Used)
            {
                lock (SyncRoot)
                {
                    Items.Clear();
                }
            }
        }
    }
}
