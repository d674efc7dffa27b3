/*
 * Rx operators. BufferUntilCalm collects items and emits them as a list after a quiet period, when
 * a size cap is reached, or when a maximum time since the last emission has passed. Each
 * subscription has its own buffer, a calm timer and an optional max-duration timer, all guarded by
 * one lock, and every emission swaps the buffer and restarts both timers. SelectWithPrevious pairs
 * each item with the one before it.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Returns an observable that takes items from the source, buffering them, and dumps the buffer once there are no new items arriving for <paramref name="calmDuration"/>.
        /// The buffer is dumped also if its size <see cref="int"/>exceeds given <paramref name="maxCount"/> or if the whole action is taking more than <paramref name="maxDuration"/>.
        /// </summary>
        public static IObservable<IList<T>> BufferUntilCalm<T>(this IObservable<T> source, TimeSpan calmDuration, int? maxCount = null, TimeSpan? maxDuration = null)
        {
            // Runs on DefaultScheduler; the internal overload accepts any IScheduler.
            return BufferUntilCalm(source, calmDuration, maxCount, maxDuration, DefaultScheduler.Instance);
        }

        internal static IObservable<IList<T>> BufferUntilCalm<T>(this IObservable<T> source, TimeSpan calmDuration, int? maxCount, TimeSpan? maxDuration, IScheduler scheduler)
        {
            // A maxDuration equal to calmDuration is accepted.
            if (maxDuration.HasValue && maxDuration.Value < calmDuration)
            {
                throw new ArgumentException("maxDuration should not be smaller than calmDuration");
            }

            return Observable.Create<IList<T>>(observer =>
            {
                var syncLock = new Object();
                var buffer = new List<T>();
   
                // Assigning a new schedule to a SerialDisposable disposes the previous one, so
                // each arrival cancels the pending calm timer before starting a new one.
                var calmTimeoutSchedule = new SerialDisposable();
                var maxDurationTmeoutSchedule = maxDuration.HasValue ? new SerialDisposable() : null;
                Action scheduleMaxDurationTimeout = null;

                Action dumpBufferAndReschedule = null;
                // Declared as null first so the lambda can reschedule itself. It emits even an
                // empty buffer, so a quiet source yields an empty list every calmDuration.
                dumpBufferAndReschedule = () =>
                {
                    lock (syncLock)
                    {
                        // The buffer is swapped for a new list, so the observer gets a list that
                        // is no longer written to.
                        var dump = Interlocked.Exchange(ref buffer, new List<T>());
                        observer.OnNext(dump);

                        calmTimeoutSchedule.Disposable = scheduler.Schedule(calmDuration, dumpBufferAndReschedule);
                        scheduleMaxDurationTimeout();
                    }
                };


                // On completion or error, both timers are disposed before the remainder is
                // emitted. Because a disposed SerialDisposable disposes anything assigned to it
                // later, the reschedules inside that final emission are cancelled at once.
                Action lastDump = () =>
                {
                    maxDurationTmeoutSchedule?.Dispose();
                    calmTimeoutSchedule.Dispose();
                    dumpBufferAndReschedule();
                };

                scheduleMaxDurationTimeout = () =>
                {
                    if (maxDuration.HasValue)
                    {
                        maxDurationTmeoutSchedule.Disposable = scheduler.Schedule(maxDuration.Value, dumpBufferAndReschedule);
                    }
                };

                // start scheduling maximal duration timeouts
                scheduleMaxDurationTimeout();

                var subscription = source.Subscribe(
                    t =>
                    {
                        lock (syncLock)
                        {
                            buffer.Add(t);
                            // With maxCount null the comparison is never true, so there is no size
                            // cap.
                            if (buffer.Count == maxCount)
                            {
                                dumpBufferAndReschedule();
                            }
                            else
                            {
                                // Only the calm timer restarts on each item, so the max timer
                                // limits the time since the last emission. Example: with calm 1s,
                                // max 5s and items every 0.5s, a list is emitted at about 5s.
                                calmTimeoutSchedule.Disposable = scheduler.Schedule(calmDuration, dumpBufferAndReschedule);
                            }
                        }
                    },
                    e =>
                    {
                        lock (syncLock)
                        {
                            lastDump();
                        }
                        // The observer is notified outside the lock, after the final emission.
                        observer.OnError(e);
                    },
                    () =>
                    {
                        lock (syncLock)
                        {
                            lastDump();
                        }
                        observer.OnCompleted();
                    });

                // Disposing the subscription also cancels pending timers. Disposable.Empty takes
                // the slot when there is no max-duration timer.
                return new CompositeDisposable(subscription, calmTimeoutSchedule, maxDurationTmeoutSchedule ?? Disposable.Empty);
            });
        }

        public static IObservable<TResult> SelectWithPrevious<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TSource, TResult> selector)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // Sliding windows of two with step one; Where drops the single-item window at
            // completion. Example: 1,2,3 gives selector(1,2) and selector(2,3), and a one-item
            // source gives nothing.
            return source.Buffer(2, 1)
                .Where(b => b.Count == 2)
                .Select(b => selector(b[0], b[1]));
        }
    }
}
