/*
 * Lets objects register for reset notifications and resets them together, while readers can hold
 * off a reset. Subscribers are held through weak references, so registering does not keep them
 * alive, and dead entries are pruned on each Subscribe and Refresh. Refresh takes the write side
 * of a reader-writer lock and LockRefresh hands out the read side, so a refresh waits for open
 * read locks to close and blocks new ones until it ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.Refresh
{
    public class RefreshService : IRefreshService
    {
        /// <summary>
        /// Recursion support lets the thread running Refresh take the read side as well, for
        /// example if Reset code calls LockRefresh, without a lock exception.
        /// </summary>
        private readonly ReaderWriterLockSlim lockSlim =
            new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private readonly List<WeakReference<IResetable>> subscribers = new List<WeakReference<IResetable>>();

        public void Subscribe(IResetable subscriber)
        {
            // The monitor on the list keeps two threads from changing it at once.
            lock (subscribers)
            {
                CleanDeadSubscribers();
                var item = new WeakReference<IResetable>(subscriber);
                subscribers.Add(item);
            }
        }

        public void Refresh(RefreshType type)
        {
            lock (subscribers)
            {
                try
                {
                    lockSlim.EnterWriteLock();

                    // Walks backwards so that RemoveAt only shifts entries already visited: with
                    // three entries, removing index 2 leaves indices 1 and 0 in place.
                    for (var subscriberIndex = (subscribers.Count - 1); subscriberIndex >= 0; subscriberIndex--)
                    {
                        var hasReference = subscribers[subscriberIndex].TryGetTarget(out var subscriber);
                        if (hasReference)
                        {
                            subscriber?.Reset(type);
                        }
                        else
                        {
                            subscribers.RemoveAt(subscriberIndex);
                        }
                    }
                }
                finally
                {
                    // EnterWriteLock can throw, for instance on a thread that already holds the
                    // read lock, and then there is no write lock to exit; the check avoids a
                    // second exception from ExitWriteLock.
                    if (lockSlim.IsWriteLockHeld)
                    {
                        lockSlim.ExitWriteLock();
                    }
                }
            }
        }

        private void CleanDeadSubscribers()
        {
            for (var subscriberIndex = (subscribers.Count - 1); subscriberIndex >= 0; subscriberIndex--)
            {
                var hasReference = subscribers[subscriberIndex].TryGetTarget(out _);

                if (!hasReference)
                {
                    subscribers.RemoveAt(subscriberIndex);
                }
            }
        }

        /// <summary>
        /// The read lock is released when the returned object is disposed, and ReaderWriterLockSlim
        /// requires that disposal on the same thread.
        /// </summary>
        public IDisposable LockRefresh()
        {
            lockSlim.EnterReadLock();
            return new DisposableObject(() => lockSlim.ExitReadLock());
        }
    }
}
