/*
 * Runs periodic license synchronization on background threads, with one worker per primary license
 * store. Start resolves the store from the service container, registers a BackgroundUpdateWorker
 * under the lock and launches its thread. The worker waits a warmup delay, then repeatedly pulls
 * stale licenses, stamps their containers and asks IOnlineManagement to sync them, waiting a
 * resume delay between rounds. Stop and Dispose only cancel a worker's token and drop its
 * dictionary entry. The worker itself unsubscribes, calls back into Stop and disposes its token
 * once its loop ends, and store change notifications clear its scheduled scan time so the next
 * round runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Management
{
    /// <summary>
    /// Manages the background thread(s) for background operations.
    /// </summary>
    [NotNull]
    public class BackgroundUpdateManager : IDisposable, IBackgroundUpdateManager
    {
        /// <summary>
        /// Maps each primary store to its running worker, compared with IdentityEqualityComparer.
        /// Every read and write happens under _gate, because workers remove their own entries from
        /// their own threads.
        /// </summary>
        [NotNull]
        private readonly Dictionary<IPrimaryStore,BackgroundUpdateWorker> _threads = new Dictionary<IPrimaryStore,BackgroundUpdateWorker>(new IdentityEqualityComparer<IPrimaryStore>());
        private readonly object _gate = new object();
        /// <summary>
        /// Lazy's default mode creates the single manager once, on the first read of Instance, even
        /// when several threads race to read it.
        /// </summary>
        private static readonly Lazy<BackgroundUpdateManager> _instance = new Lazy<BackgroundUpdateManager>(() => new BackgroundUpdateManager());

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static BackgroundUpdateManager Instance => _instance.Value;

        /// <inheritdoc />
        public bool IsRunning(ILicenseServices services)
        {
            // A null services object, a missing license store or a missing primary store all
            // report false.
            var store = services?.GetService<ILicenseStore>()?.PrimaryStore;
            if (store == null)
                return false;
            lock (_gate)
                return _threads.ContainsKey(store);
        }

        /// <inheritdoc />
        public bool Start(ILicenseServices services)
        {
            // The same lookup as IsRunning; without a primary store there is nothing to key a
            // worker on, so Start reports failure.
            var primarySource = services?.GetService<ILicenseStore>()?.PrimaryStore;
            if (primarySource == null)
                return false;
            lock (_gate)
            {
                // A second Start for a store that already has a worker returns true without
                // creating another thread.
                if (_threads.ContainsKey(primarySource))
                    return true;

                // The worker owns this token source and disposes it itself when its loop ends.
                var cts = new CancellationTokenSource();
                // ReSharper disable once AccessToDisposedClosure
                var worker = new BackgroundUpdateWorker(this, cts, services);
                // Start a thread so the rest of the software can start
                var thread = new Thread(() => { /* ReSharper disable once AccessToDisposedClosure */ worker.StartWork(); });
                // A background thread does not keep the process alive at shutdown.
                thread.IsBackground = true;
                // The entry is added under the lock before the thread starts, so IsRunning is
                // already true while the worker is still in its warmup wait.
                _threads.Add(primarySource, worker);

                // Go ahead and start this thread.
                thread.Start();
            }

            return true;
        }

        /// <inheritdoc />
        public bool Stop(IPrimaryStore store)
        {
            if (store == null)
                return false;

            lock (_gate)
            {
                // An unknown store, or one whose worker already removed itself, returns false.
                if (!_threads.TryGetValue(store, out var worker))
                    return false;

                // Cancelling signals the token's wait handle, which wakes the worker out of its
                // delay so its loop exits and it runs its own cleanup.
                worker.Cancellation?.Cancel();
                // The thread does the cleanup, we just take out store.
                _threads.Remove(store);
            }

            return true;
        }

        /// <inheritdoc />
        public bool Stop(ILicenseServices services) => Stop(services?.GetService<ILicenseStore>()?.PrimaryStore);

        /// <inheritdoc />
        public void Dispose()
        {
            // Each token is cancelled and the map emptied. When the workers later call Stop from
            // their cleanup, they find no entry and get false.
            lock (_gate)
            {
                // Stop all threads.
                foreach (var thread in _threads.Values)
                    thread.Cancellation.Cancel();

                // We don't cleanup the threads ourselves, they can do this.
                _threads.Clear();
            }
        }
    }

    internal class BackgroundUpdateWorker
    {
        // ReSharper disable once MemberCanBePrivate.Global
        private static readonly Log _log = new Log();

        /// <summary>
        /// Cleared to null during cleanup, which is why the cleanup reaches it with ?.
        /// </summary>
        [NotNull]
        private IPrimaryStore _store;

        [CanBeNull]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private IBackgroundUpdateManager Parent { get; set; }

        [CanBeNull]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private Thread Thread { get; set; }
        // non private, for our use
        [CanBeNull]
        public CancellationTokenSource Cancellation { get; private set; }
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        [CanBeNull]
        private ILicenseServices Services { get; set; }
        /// <summary>
        /// The time the last sync said the next scan is due. Null means the next wakeup syncs
        /// without checking it, as after a store change notification.
        /// </summary>
        private DateTime? NextScan { get; set; }
        /// <summary>
        /// The clock reading taken when NextScan was recorded, used by DoWork to notice the clock
        /// moving backwards.
        /// </summary>
        private DateTime NextScanMarker { get; set; }

        /// <summary>
        /// Start has already checked that services yields a license store with a primary store, so
        /// the lookup here finds one.
        /// </summary>
        public BackgroundUpdateWorker([NotNull] IBackgroundUpdateManager parent, [NotNull] CancellationTokenSource cancellation, [NotNull] ILicenseServices services)
        {
            Parent = parent;
            Cancellation = cancellation;
            Services = services;
            _store = Services.GetService<ILicenseStore>().PrimaryStore;
        }

        public void StartWork()
        {
            // Records the thread running this loop.
            Thread = Thread.CurrentThread;
            // ReSharper disable once AssignNullToNotNullAttribute
            _store.RequestChangeNotification(Invalidate);
            try
            {
                // The first wait uses the warmup delay, or five minutes when the store has no
                // internal settings.
                var wait = _store.InternalSettings?.BackgroundSyncWarmupDelay ?? TimeSpan.FromMinutes(5);
                // ReSharper disable once PossibleNullReferenceException
                while (!Cancellation.Token.WaitHandle.WaitOne(wait))
                {
                    // WaitOne returns true only on cancellation, which ends the loop. On a timeout
                    // it returns false and a round runs. A false result from DoWork, meaning no
                    // license store was found, also ends the thread.
                    if (!DoWork())
                        break;

                    // Each later wait uses the resume delay, with the same five-minute default.
                    wait = _store.InternalSettings?.BackgroundSyncResumeDelay ?? TimeSpan.FromMinutes(5);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for good, but execution continues past the catch, so
                // the cleanup below still runs.
                _log.Error("unexpected exception during background thread. restart process to resume sync services", ex);
            }

            // ReSharper disable once AssignNullToNotNullAttribute
            _store?.HaltChangeNotification(Invalidate);
            // Cleanup
            Parent?.Stop(Services);
            // Releases the token source and every reference, so the finished worker holds nothing
            // alive.
            Cancellation?.Dispose();
            Cancellation = null;
            Parent = null;
            Services = null;
            Thread = null;
            _store = null;
        }

        private bool DoWork()
        {
            // Ideally, will always get this.
            var licenseStore = Services.GetService<ILicenseStore>();
            // Without a license store the round cannot run, and StartWork stops the thread.
            if (licenseStore == null)
                return false;

            var now = DateTime.UtcNow.AllowTests();
            // Skips the round only while the scheduled time lies ahead and the recorded marker is
            // in the past. For example, a sync at 10:00 that returned 12:00 skips the 10:05
            // wakeup. If the clock is set back to 09:00, the marker is no longer earlier than now,
            // so the sync runs anyway.
            if (NextScan != null && NextScanMarker < now && NextScan > now)
                // Premature execution, wait again.
                return true;

            _log.Verbose("fetching licenses to sync");
            // Pull licenses who haven't been checked, or whose next scan time has triggered.
            var details = licenseStore.GetStaleState(TimeSpan.FromMinutes(20));
            _log.Verbose("marking that we've checked online");
            // Stamps the current time on each referenced container that the ancillary store can
            // find, before the sync. A null reference list stamps nothing.
            foreach (var reference in details.ContainerReferences ?? Array.Empty<LicenseContainerReference>())
            {
                var container = licenseStore.PrimaryStore.AncillaryStore.GetContainer(reference);
                if (container != null)
                    container.LastOnlineCheck = now;
            }

            // Now try to sync them.
            var activations = Services.GetService<IOnlineManagement>();
            // Each license adds one bracketed key, version and product entry to the log text. With
            // no licenses, the empty seed string is what DefaultIfEmpty receives along with its
            // "NONE" argument.
            var activationKeys = details.Licenses.Aggregate("", (total, entry) => $"{total} [Key: {entry.ActivationKey}, Version: {entry.LicenseVersion}, Product: {entry.ProductName}]").DefaultIfEmpty("NONE");
            _log.Debug("attempting to sync licenses: " + activationKeys);
            activations.SyncLicenses(details.Licenses, true);
            _log.Debug($"sync complete, UTC timestamp: {details.NextScan}");
            // Storing the next due time together with the time it was recorded arms the skip check
            // for later wakeups.
            NextScan = details.NextScan;
            NextScanMarker = DateTime.UtcNow.AllowTests();
            return true;
        }

        /// <summary>
        /// Clearing NextScan makes the null check in DoWork fail, so the next wakeup syncs whatever
        /// the schedule said.
        /// </summary>
        private void Invalidate(object sender, EventArgs e)
        {
            NextScan = null;
        }
    }
}
