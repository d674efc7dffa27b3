/*
 * Debounces IP group synchronization requests. Each RunDelayedSynchronization records the request
 * and restarts the delay timer until the request store reports a waiting time above a configured
 * threshold; after that the timer is no longer pushed back. When the timer fires, a lock-guarded
 * flag lets only one synchronization run at a time. A firing that arrives mid-run, or a failed
 * run, sets a follow-up flag, and the finally block turns that flag into a new delayed request.
 */
using System;
using ValteMex.Logging;
using ValteMex.Netflow.Common.IPGroupSynchronization.Exceptions;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public class IpGroupSynchronizationRunner : IIpGroupSynchronizationRunner
    {
        private static readonly Log Log = new Log();

        private readonly IIPGroupSynchronizationManager ipGroupSynchronizationManager;
        private readonly IIPGroupsSynchronizationSettings ipGroupSynchronizationSettings;
        private readonly ISynchronizationRequestsStore syncOperationRequestsStore;
        private readonly IDelayedIpGroupSynchronizationTimer synchronizationTimer;
        /// <summary>
        /// Apart from construction, both flags are changed only while holding synchronizationLock.
        /// </summary>
        private volatile bool runNewSynchronizationAfterCurrentCompletes;
        private volatile bool synchronizationIsRunning;

        /// <summary>
        /// Re-read from settings on each request rather than cached.
        /// </summary>
        private TimeSpan MaxStartSynchronizationDelayThreshold =>
            ipGroupSynchronizationSettings.IPGroupSynchronizationOnIndicationStartDelayThreshold;

        private readonly object synchronizationLock = new object();

        public IpGroupSynchronizationRunner(
            ISynchronizationRequestsStore syncOperationRequestsStore,
            IDelayedIpGroupSynchronizationTimer synchronizationTimer,
            IIPGroupSynchronizationManager ipGroupSynchronizationManager,
            IIPGroupsSynchronizationSettings ipGroupSynchronizationSettings)
        {
            this.syncOperationRequestsStore = syncOperationRequestsStore;
            this.ipGroupSynchronizationManager = ipGroupSynchronizationManager;
            this.ipGroupSynchronizationSettings = ipGroupSynchronizationSettings;
            synchronizationIsRunning = false;
            runNewSynchronizationAfterCurrentCompletes = false;
            this.synchronizationTimer = synchronizationTimer;
            synchronizationTimer.Elapsed += OnSynchronizationTimerElapsed;
        }

        /// <summary>
        /// Logs and swallows any scheduling exception, so a failure here never propagates to the
        /// code that raised the request.
        /// </summary>
        public void RunDelayedSynchronization()
        {
            try
            {
                Log.Debug("Delayed synchronization for IP Groups with external systems requested.");

                RestartTimerIfThresholdNotReached();
            }
            catch (Exception exception)
            {
                Log.Error("Failed to schedule a task for IP Group synchronization with external systems", exception);
            }
        }

        private void RestartTimerIfThresholdNotReached()
        {
            // Recording first means the current request counts toward the waiting time checked
            // next. For example, with a 5 min threshold and a request every 30 s, each request
            // restarts the timer until the store reports more than 5 min. Later requests then
            // leave the timer running, so it still fires.
            syncOperationRequestsStore.RememberRequest();

            var waitingTime = syncOperationRequestsStore.GetWaitingTime();

            // A waiting time equal to the threshold still restarts the timer; only a strictly
            // greater one stops the postponement.
            if (waitingTime <= MaxStartSynchronizationDelayThreshold)
            {
                Log.DebugFormat("IP Group Synchronization with external systems will be postponed by {0}",
                    synchronizationTimer.Interval.ToString("g"));
                synchronizationTimer.Restart();
            }
            else
            {
                Log.DebugFormat(
                    "IP Group synchronization with external systems delay threshold {0} reached. Waiting period will not be prolonged. Current delay of requests is {1}",
                    MaxStartSynchronizationDelayThreshold.ToString("g"), waitingTime.ToString("g"));
            }
        }

        private void OnSynchronizationTimerElapsed(object source, EventArgs e)
        {
            lock (synchronizationLock)
            {
                // A firing during a run is not dropped: it is remembered and replayed through
                // RunDelayedSynchronization once the run ends.
                if (synchronizationIsRunning)
                {
                    Log.Debug(
                        "IP Group synchronization is running. New synchronization will be planned after current completes.");
                    runNewSynchronizationAfterCurrentCompletes = true;
                    return;
                }

                synchronizationIsRunning = true;
            }

            try
            {
                Log.Debug("Delayed IP Group synchronization with external systems started");
                // Cleared before SynchronizeIpGroups starts, so requests recorded while the run is
                // in progress are not wiped by this Clear.
                syncOperationRequestsStore.Clear();
                ipGroupSynchronizationManager.SynchronizeIpGroups();
            }
            catch (OrionModuleNotAvailableException ex)
            {
                // An unavailable module counts as a skip, not a failure, so the follow-up flag is
                // not set and no retry is scheduled.
                Log.Debug($"Orion module {ex.ModuleName} is not available. Synchronization is skipped.");
            }
            catch (Exception ex)
            {
                Log.Warn(
                    $"IP Group synchronization with external systems failed. Synchronization will run again after delay {synchronizationTimer.Interval:g}.",
                    ex);

                // A failure reuses the follow-up flag, so the retry goes through
                // RunDelayedSynchronization and waits for its delay like any new request.
                lock (synchronizationLock)
                {
                    runNewSynchronizationAfterCurrentCompletes = true;
                }
            }
            finally
            {
                lock (synchronizationLock)
                {
                    synchronizationIsRunning = false;

                    // The flag is reset before rescheduling, so one pending follow-up yields
                    // exactly one new delayed request; the call happens while the lock is still
                    // held.
                    if (runNewSynchronizationAfterCurrentCompletes)
                    {
                        runNewSynchronizationAfterCurrentCompletes = false;
                        RunDelayedSynchronization();
                    }
                }
            }
        }
    }
}
