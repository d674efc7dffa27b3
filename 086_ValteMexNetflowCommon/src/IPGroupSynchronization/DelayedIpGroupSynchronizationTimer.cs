/*
 * Wraps a one-shot System.Timers.Timer so that each Restart pushes a single Elapsed notification
 * out by the configured delay. The wrapper re-raises the inner timer's event as its own, with
 * itself as sender. The period is fixed from settings at construction, so later setting changes
 * alter the reported Interval but not the running timer.
 */
using System;
using System.Timers;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public class DelayedIpGroupSynchronizationTimer : IDelayedIpGroupSynchronizationTimer, IDisposable
    {
        private readonly IIPGroupsSynchronizationSettings ipGroupSynchronizationSettings;
        private readonly Timer timer;
        public event EventHandler<EventArgs> Elapsed;

        /// <summary>
        /// Non-positive delays fall back to one second, so a configured zero or -5 s gives
        /// 00:00:01; System.Timers.Timer rejects intervals of zero or less.
        /// </summary>
        public TimeSpan Interval
        {
            get
            {
                var delay = ipGroupSynchronizationSettings.IPGroupSynchronizationOnIndicationStartDelay;
                return delay <= TimeSpan.Zero
                    ? TimeSpan.FromSeconds(1)
                    : delay;
            }
        }

        private readonly object timerLock = new object();

        public DelayedIpGroupSynchronizationTimer(IIPGroupsSynchronizationSettings ipGroupSynchronizationSettings)
        {
            this.ipGroupSynchronizationSettings = ipGroupSynchronizationSettings;
            // AutoReset false gives one firing per Start, and Enabled false means nothing fires
            // until the first Restart.
            timer = new Timer(Interval.TotalMilliseconds) {Enabled = false, AutoReset = false};
            timer.Elapsed += OnInnerTimerElapsed;
        }

        public void Restart()
        {
            lock (timerLock)
            {
                // Stop before Start resets the countdown, so repeated calls keep postponing the
                // firing until calls pause for a full interval.
                timer.Stop();
                timer.Start();
            }
        }

        private void OnInnerTimerElapsed(object source, EventArgs e)
        {
            Elapsed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Same lock as Restart, so disposal cannot fall between a Stop and its Start.
            lock (timerLock)
            {
                timer?.Dispose();
            }
        }
    }
}
