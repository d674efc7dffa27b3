/*
 * Runs an action once after a fixed delay when signalled. The first Signal arms a one-shot timer,
 * and later signals are ignored until it fires, so a burst of signals gives one run. Reset disarms
 * the timer and Dispose stops it for good. State changes happen under a lock on the timer, while
 * the action runs outside that lock on the timer's thread.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Threading;

    public class ActionScheduler : IDisposable
    {
        private readonly Action action;
        private readonly TimeSpan interval;
        private readonly Timer timer;

        private bool isScheduled;
        private bool isDisposed;

        public ActionScheduler(Action action, TimeSpan interval)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
            this.interval = interval;
            // Created without a due time, so the timer stays idle until Signal arms it.
            this.timer = new Timer(this.OnTimerEvent);
        }

        public void Dispose()
        {
            lock (timer)
            {
                isScheduled = false;
                timer.Dispose();
                isDisposed = true;
            }
        }

        public void Signal()
        {
            lock (timer)
            {
                if (!isDisposed)
                {
                    if (!isScheduled)
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                        isScheduled = true;
                    }
                }
            }
        }

        public void Reset()
        {
            lock (timer)
            {
                if (!isDisposed)
                {
                    isScheduled = false;
                    timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                }
            }
        }

        private void OnTimerEvent(object state)
        {
            bool mustRun;
            lock (timer)
            {
                // The flag is rechecked because Reset or Dispose may run after the timer fired but
                // before this lock is taken, and then the action is skipped.
                mustRun = isScheduled;
                isScheduled = false;
            }

            if (mustRun)
            {
                action();
            }
        }
    }
}
