/*
 * Collects items from any thread in a concurrent queue and hands them to batchAction in lists of
 * at most batchSize. A dedicated background thread wakes when Add reaches batchSize, when Flush is
 * called, when the timer interval passes, or on shutdown. It then drains the queue into lists and
 * starts each list as a task on a concurrency-limited scheduler without waiting. Complete, also
 * run by Dispose, signals exit, lets the worker drain everything, then waits for the scheduled
 * batches before disposing the events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using ValteMex.Logging;

namespace ValteMex.SyslogServer.SyslogAction
{
    /// <typeparam name="T"></typeparam>
    public class TimedBatcher<T> : IDisposable
    {
        private static readonly Log logger = new Log(typeof(TimedBatcher<T>));

        private readonly ConcurrentQueue<T> items;
        /// <summary>
        /// Manual-reset, so it stays signaled until the worker resets it after draining, and
        /// several Flush calls before one wake-up collapse into one pass.
        /// </summary>
        private readonly ManualResetEvent flushEvent = new ManualResetEvent(initialState: false);
        private readonly ManualResetEvent exitEvent = new ManualResetEvent(initialState: false);

        private readonly int batchSize;
        private readonly int timerInterval;
        private readonly Action<List<T>> batchAction;
        private readonly Thread flushThread;
        private readonly ConcurrentExclusiveSchedulerPair outputScheduler;

        public TimedBatcher(
            int batchSize,
            int timerIntervalInMilliseconds,
            double concurrencyMultiplier,
            Action<List<T>> batchAction)
        {
            this.items = new ConcurrentQueue<T>();
            // A size below 1 is raised to 1, so every Add then triggers a flush.
            this.batchSize = Math.Max(batchSize, 1);
            // Passed straight to WaitHandle.WaitAny; Timeout.Infinite (-1) disables the timer, so
            // only Flush, a full batch or exit wakes the worker.
            this.timerInterval = timerIntervalInMilliseconds;
            this.batchAction = batchAction ?? throw new ArgumentNullException(nameof(batchAction));

            // Caps how many batch actions run at once at the rounded product of multiplier and
            // processor count, with a minimum of 1. With 0.5 on 8 processors that is 4; with 0.1
            // on 4 processors, 0.4 rounds to 0 and is raised to 1.
            this.outputScheduler = new ConcurrentExclusiveSchedulerPair(
                    TaskScheduler.Default,
                    Math.Max((int)Math.Round(concurrencyMultiplier * Environment.ProcessorCount), 1));

            // A background thread does not keep the process alive, so items still queued at
            // process exit without Complete are never flushed.
            this.flushThread = new Thread(FlushWorker)
            {
                Name = $"{nameof(TimedBatcher<T>)} {nameof(FlushWorker)}",
                IsBackground = true
            };

            this.flushThread.Start();
        }

        public void Add(T item)
        {
            this.items.Enqueue(item);
            // Count is read after the enqueue; concurrent adders may each see the threshold and
            // signal, which the manual-reset event absorbs.
            if (this.items.Count >= this.batchSize)
            {
                this.Flush();
            }
        }

        public void Flush()
        {
            this.flushEvent.Set();
        }

        private void FlushWorker()
        {
            WaitHandle[] events = new WaitHandle[] { this.flushEvent, this.exitEvent };
            while (true)
            {
                try
                {
                    int ev = WaitHandle.WaitAny(events, this.timerInterval);
                    // On exit the limit is 1, so the loop below repeats until the queue is empty;
                    // on a flush signal or a timeout it repeats only while a full batch remains.
                    // With batchSize 100 and 250 queued items, a flush sends 100 and 100 and
                    // leaves 50 for the next wake, while exit also sends the last 50.
                    var dequeueCountLimit = ev == 1 ? 1 : this.batchSize;

                    // The do-while always runs once, so a timeout sends whatever partial batch is
                    // queued.
                    do
                    {
                        var dequeueCount = 0;
                        var itemsToFlush = new List<T>();
                        while (dequeueCount < this.batchSize)
                        {
                            if (!this.items.TryDequeue(out var item))
                                break;

                            itemsToFlush.Add(item);
                            dequeueCount++;
                        }

                        if (itemsToFlush.Count > 0)
                        {
                            // Batches are started and not awaited, so the worker does not wait for
                            // batchAction to finish. Each list is new per pass, so running batches
                            // never share one. The action sees the default scheduler, so work it
                            // waits on is not queued to the pair, which Complete closes.
                            Task.Factory.StartNew(
                                () =>
                                {
                                    // Exceptions from batchAction are caught inside the task and
                                    // logged with the batch size, so a failed batch is dropped
                                    // rather than retried, and the task itself does not fault.
                                    try
                                    {
                                        this.batchAction.Invoke(itemsToFlush);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error($"{this.GetType().Name} batch action failed for a batch of {itemsToFlush.Count} items.", ex);
                                    }
                                },
                                default,
                                TaskCreationOptions.DenyChildAttach | TaskCreationOptions.HideScheduler,
                                this.outputScheduler.ConcurrentScheduler);
                        }
                    } while (this.items.Count >= dequeueCountLimit);

                    // Reset after draining so the next WaitAny blocks; without it the still-set
                    // event would wake the loop continually.
                    this.flushEvent.Reset();

                    if (ev == 1)
                    {
                        // got exit event
                        break;
                    }
                }
                catch (ObjectDisposedException)
                {
                    // flush or exit events were disposed
                    break;
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException also ends the worker instead of being logged
                    // and retried.
                    break;
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and the loop waits again, so one failure does
                    // not stop batching.
                    logger.Error($"{this.GetType().Name} worker thread got an exception while processing the queue.", ex);
                }
            }
        }

        /// <summary>
        /// Join waits at most waitTime, but Completion.Wait has no limit, so this call blocks until
        /// every scheduled batch action returns. If the join times out, the worker may still be
        /// running when the events are disposed; its next WaitAny then ends it through
        /// ObjectDisposedException. A second call finds the events disposed, and the resulting
        /// exception is swallowed.
        /// </summary>
        public void Complete(TimeSpan waitTime)
        {
            // Graceful shutdown: should stop accepting more items and process the rest for up to waitTime
            try
            {
                this.exitEvent.Set();
                this.flushThread?.Join(waitTime);
                this.outputScheduler?.Complete();
                this.outputScheduler?.Completion.Wait();

                this.exitEvent.Dispose();
                this.flushEvent.Dispose();
            }
            catch
            {
                // ignore potential exceptions (like already freed WaitHandles)
            }
        }

        public void Dispose()
        {
            // Uses a fixed 25-second limit for the worker join.
            this.Complete(TimeSpan.FromSeconds(25));
        }
    }
}
