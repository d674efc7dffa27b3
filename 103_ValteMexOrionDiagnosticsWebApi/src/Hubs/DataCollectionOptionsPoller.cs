/*
 * Collects data-collection options from every Orion server and merges them into one shared list,
 * which is rebuilt on a timer. Start creates a timer that fires at once and then every 30 minutes.
 * Each tick clears the list and walks the servers one by one, pausing pollServicesInterval before
 * each call, then retries every failed server once. Poll fetches a server's options through its
 * diagnostics proxy and merges them by name under a lock on the list; Options takes the same lock
 * for its copy. IsRunning marks a tick in progress, and Stop sets isStopping, drops the timer and
 * waits for that tick to end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Castle.Core;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.DataAccess;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public class DataCollectionOptionsPoller : IStartable
    {
        /// <summary>
        /// Pause taken before each server call: 5 seconds by default, or the millisecond value
        /// passed to the second constructor.
        /// </summary>
        private readonly TimeSpan pollServicesInterval;
        private readonly ILogger log;
        private readonly DiagnosticsProxyFactory diagFactory;
        private readonly IOrionServersRepository serverProvider;
        /// <summary>
        /// Merged result across all servers; it is also the lock object for every read, clear and
        /// merge.
        /// </summary>
        private readonly List<DataCollectionOption> dataCollectionOptionsList = new List<DataCollectionOption>();

        /// <summary>
        /// Serves both as the timer period and as the wait quoted in the retry-failure log message.
        /// </summary>
        private readonly TimeSpan dataCollectionPoolInterval = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Set by Stop and never cleared, so a stopped poller cannot be started again.
        /// </summary>
        private bool isStopping = false;

        public DataCollectionOptionsPoller(DiagnosticsProxyFactory diagFactory, IOrionServersRepository serverProvider, Func<Type, ILogger> loggerFactory)
        {
            this.log = loggerFactory(GetType());
            this.diagFactory = diagFactory;
            this.serverProvider = serverProvider;
            this.pollServicesInterval = TimeSpan.FromSeconds(5);
            this.log.Info("Created");
        }

        /// <summary>
        /// Runs the first constructor, then replaces the 5 second default; for example, 200 gives a
        /// 200 ms pause between servers.
        /// </summary>
        public DataCollectionOptionsPoller(DiagnosticsProxyFactory diagFactory, IOrionServersRepository serverProvider, Func<Type, ILogger> loggerFactory, int pollServicesInterval)
            : this(diagFactory, serverProvider, loggerFactory)
        {
            this.pollServicesInterval = TimeSpan.FromMilliseconds(pollServicesInterval);
        }

        public bool IsRunning { get; private set; }
        /// <summary>
        /// Returns a read-only copy of the list and of each option's task list, taken under the
        /// lock, so a later tick or merge does not change what callers enumerate.
        /// </summary>
        public IReadOnlyList<DataCollectionOption> Options
        {
            get
            {
                lock (this.dataCollectionOptionsList)
                {
                    return this.dataCollectionOptionsList.Select(o => new DataCollectionOption { Name = o.Name, Tasks = o.Tasks.ToList() }).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Refuses to start once stopping has begun or while a tick is in progress; otherwise it
        /// creates the timer.
        /// </summary>
        public void Start()
        {
            if (this.isStopping)
            {
                this.log.Error("Is stopped or being stopped");
                return;
            }

            if (this.IsRunning)
            {
                this.log.Error("Already started");
                return;
            }

            this.StartInternal();
            this.log.Info("Started");
        }

        /// <summary>
        /// The timer is disposed first so no new tick begins. The method then blocks in 100 ms
        /// steps until the current tick returns. A tick checks the flag only between servers, so
        /// the wait can cover a pause and a server call already under way.
        /// </summary>
        public void Stop()
        {
            this.isStopping = true;
            timer?.Dispose();
            timer = null;
            while (this.IsRunning)
            {
                Task.Delay(100).Wait();
            }
            this.log.Info("Stopped");
        }

        /// <summary>
        /// The finally block clears IsRunning even when PollAll throws, so later ticks and Stop are
        /// not left blocked.
        /// </summary>
        private void StartPolling()
        {
            try
            {
                this.log.Info("StartPolling");
                this.PollAll();
            }
            finally
            {
                this.IsRunning = false;
            }
        }

        private void PollAll()
        {
            if (isStopping)
                return;

            // Repository exceptions are logged and turned into null, which the next check treats
            // like an empty server list.
            var orionServers = ThreadAbortWrap(() => this.serverProvider.GetAllServers().ToList(), e => this.log.Error("GetAllServers error: ", e));
            if (orionServers == null || orionServers.Count == 0)
            {
                log.Error("Can not get Orion servers.");
                return;
            }

            // This is only a warning: incompatible servers are still polled below, fail in Poll
            // and land on the retry list.
            if (!orionServers.All(s => s.IsDoWReady))
            {
                log.Warn("Incompatible engines found.");
            }

            var failedServers = new List<OrionServer>();
            foreach (var server in orionServers)
            {
                if (isStopping)
                    return;
                // The pause comes before every call, including the first. With five servers and
                // the 5 second default, a pass spends 25 seconds just waiting.
                Task.Delay(this.pollServicesInterval).Wait();

                var pollResult = ThreadAbortWrap(() => this.Poll(server), e => this.log.Warn(string.Format("Poll(serverId:{0}) problem: {1}", server.ServerId, e.Message)));
                if (!pollResult)
                {
                    OrionServer foundServer = null;
                    if (!server.IsDoWReady)
                    {
                        // server could have been updated, so retrieve updated server
                        foundServer = ThreadAbortWrap(() => this.serverProvider.GetServerById(server.ServerId), e => this.log.Error("GetServerById error", e));
                    }

                    // If the lookup failed or returned null, the original server object is retried
                    // instead.
                    failedServers.Add(foundServer ?? server);
                }
            }

            // Each failed server gets exactly one more attempt in this tick. A second failure is
            // only logged and waits for the next timer tick, 30 minutes later.
            if (failedServers.Any())
            {
                failedServers.ForEach(x =>
                {
                    // Inside the ForEach lambda this return only skips the current item, but the
                    // check repeats for each remaining item, so none is polled after Stop.
                    if (isStopping)
                        return;
                    Task.Delay(this.pollServicesInterval).Wait();
                    var pollResult = ThreadAbortWrap(() => this.Poll(x), e => this.log.Warn(string.Format("Poll(serverId:{0}) problem: {1}", x.ServerId, e.Message)));
                    if (!pollResult)
                    {
                        this.log.Warn(string.Format("Pool for serverId:{0} failed after retry. Next retry will be in {1} minutes.", x.ServerId, dataCollectionPoolInterval.TotalMinutes));
                    }
                });
            }
        }

        /// <summary>
        /// Returns false for an incompatible server or a null options result. Proxy exceptions pass
        /// up to ThreadAbortWrap in PollAll, which also yields false.
        /// </summary>
        private bool Poll(OrionServer server)
        {
            if (!server.IsDoWReady)
            {
                this.log.Info(string.Format("Poll - Engine {0}:{1} is not compatible.", server.ServerName, server.ServerId));
                return false;
            }

            this.log.Trace(string.Format("Poll(serverId:{0})", server.ServerId));

            var options = this.diagFactory.Get(server).GetDataCollectionOptions();
            if (options == null)
                return false;

            // A server's whole option set is merged under one lock, so Options never sees that
            // server half-merged.
            lock (this.dataCollectionOptionsList)
            {
                foreach (var option in options)
                {
                    this.MergeDataCollectionOption(option);
                }
            }
            return true;
        }

        /// <summary>
        /// Options are matched by exact, case-sensitive name. An unseen name gets a fresh entry
        /// with an empty task list, so the shared list never holds the incoming option object.
        /// </summary>
        private void MergeDataCollectionOption(DataCollectionOption option)
        {
            var existingOption = this.dataCollectionOptionsList.FirstOrDefault(o => string.Equals(o.Name, option.Name, StringComparison.InvariantCulture));
            if (existingOption == null)
            {
                existingOption = new DataCollectionOption { Name = option.Name, Tasks = new List<DataCollectionOptionTask>() };
                this.dataCollectionOptionsList.Add(existingOption);
            }

            foreach (var task in option.Tasks)
            {
                MergeDataCollectionTask(existingOption, task);
            }
        }

        /// <summary>
        /// A task seen for the first time is added with the incoming IsChecked. For a repeated
        /// name, IsChecked can only change from false to true. For example, if one server reports a
        /// task unchecked and the next reports it checked, the merged task ends checked; in the
        /// reverse order it also stays checked.
        /// </summary>
        private static void MergeDataCollectionTask(DataCollectionOption existingOption, DataCollectionOptionTask task)
        {
            var existing = existingOption.Tasks.FirstOrDefault(t => string.Equals(t.Name, task.Name, StringComparison.InvariantCulture));
            if (existing == null)
            {
                existing = new DataCollectionOptionTask {Name = task.Name, Categories = task.Categories, IsChecked = task.IsChecked};
                existingOption.Tasks.Add(existing);
                return;
            }

            // any category from checked-by-default is checked
            // we cannot simply set: existing.IsChecked = task.IsChecked;
            if (!existing.IsChecked)
                existing.IsChecked = task.IsChecked;
        }

        /// <summary>
        /// Runs executor and returns its value. On any exception it passes the exception to the
        /// handler and returns default(T): null for the server list or lookup, false for a poll
        /// result.
        /// </summary>
        private static T ThreadAbortWrap<T>(Func<T> executor, Action<Exception> exceptionHandler)
        {
            try
            {
                return executor();
            }
            catch (Exception ex)
            {
                exceptionHandler(ex);
            }
            return default(T);
        }
        #region polling

        private Timer timer;

        /// <summary>
        /// A due time of zero makes the first tick run at once on a thread-pool thread; later ticks
        /// follow every dataCollectionPoolInterval.
        /// </summary>
        protected virtual void StartInternal()
        {
            timer = new Timer(PollTick, null, TimeSpan.FromSeconds(0), dataCollectionPoolInterval);
        }

        /// <summary>
        /// Guards against overlapping ticks: if a pass is still running when the timer fires, this
        /// tick is skipped. The list is cleared before polling, so Options returns an empty or
        /// partial list until the pass completes.
        /// </summary>
        protected void PollTick(object obj)
        {
            if (this.isStopping)
            {
                this.log.Error("Is stopped or being stopped");
                return;
            }

            if (this.IsRunning)
            {
                this.log.Error("Already started");
                return;
            }

            this.IsRunning = true;

            lock (this.dataCollectionOptionsList)
            {
                this.dataCollectionOptionsList.Clear();
            }
            this.StartPolling();
        }

        #endregion
    }
}
