/*
 * Collects items in a queue under one lock and hands them to a flush callback as a list. Before
 * each item is enqueued, Add lets the subclass's FlushQueueByCondition decide whether to flush
 * what is already queued. Flush copies the queue, runs the callback either inline or on a new
 * task, and then clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValteMex.Orion.Core.Common.Batching
{
    public abstract class Batcher<T> : IBatcher<T>
    {
        private Queue<T> queue = new Queue<T>();
        private Action<IList<T>> onFlush;
        private bool async;
        protected internal int ItemsCount
        {
            get
            {
                lock (syncObject)
                {
                    return queue.Count;
                }
            }
        }

        protected readonly object syncObject = new object();

        protected Batcher(Action<IList<T>> onFlush, bool async)
        {
            this.onFlush = onFlush;
            this.async = async;
        }

        protected abstract void FlushQueueByCondition(T item);

        public void Add(T item)
        {
            lock (syncObject)
            {
                // Runs while the lock is held, and Flush takes the same lock again, which Monitor
                // allows, so the incoming item lands in the next batch.
                FlushQueueByCondition(item);
                queue.Enqueue(item);
            }
        }

	    public void Add(IList<T> items)
	    {
		    foreach (var item in items)
			    Add(item);
	    }

		public Task Flush()
        {
            List<T> batch;
            Task task = null;

            lock (syncObject)
            {
                batch = queue.ToList();
                if (batch.Count > 0)
                {
                    if (async)
                    {
                        // The task captures the copied list, so clearing the queue afterwards does
                        // not change what the callback receives.
                        task = Task.Factory.StartNew(() => onFlush(batch));
                    }
                    else
                    {
                        onFlush(batch);
                    }

                    queue.Clear();
                }
            }

            // Null when nothing was queued or when the callback ran synchronously.
            return task;
        }
    }
}
