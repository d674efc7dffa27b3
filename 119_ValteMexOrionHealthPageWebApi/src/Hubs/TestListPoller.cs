/*
 * Keeps an in-memory cache of each Orion server's diagnostic test list, refreshed by a background
 * thread. StartPolling loops every sleepInterval. Once per pollServicesInterval it reloads the
 * server list and lists every server's tests in parallel; in between, it retries failed servers no
 * more often than pollServicesRetryInterval. Results land in All keyed by server id and are read
 * through the indexer. Start launches the thread, and Stop sets a flag and waits for the loop to
 * end, aborting it after about five seconds.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Hubs
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
    using ValteMex.Orion.HealthPage.WebApi.DataAccess;
    using ValteMex.Orion.HealthPage.WebApi.Models;
    using ValteMex.Orion.HealthPage.WebApi.Services;
    using ValteMex.Logging;

    public class TestListPoller : IPoller, Castle.Core.IStartable
    {
        /// <summary>
        /// A server leaves the retry set on its thirteenth failure in a row; see AddFailedServer.
        /// </summary>
        private const int MaxTryNumber = 12;

        private readonly int pollServicesInterval;
        private readonly int pollServicesRetryInterval;
        private readonly int sleepInterval;
        private readonly int serviceCallTimeout;

        private readonly ActiveDiagnosticsProxyFactory adFactory;
        private readonly Thread worker;
        private readonly IOrionServersRepository serverProvider;
        /// <summary>
        /// MinValue has zero ticks, so the first loop pass polls at once.
        /// </summary>
        private DateTime lastPollServicesDate = DateTime.MinValue;
        /// <summary>
        /// This also starts at MinValue, so failures from the first full poll are retried on the
        /// very next loop pass. Later retries wait for pollServicesRetryInterval.
        /// </summary>
        private DateTime lastPollFailedServicesDate = DateTime.MinValue;
        private readonly Log log = new Log();

        /// <summary>
        /// Holds servers whose last list call failed, keyed by server id, each with its count of
        /// failures in a row. It is cleared before each full poll.
        /// </summary>
        private readonly ConcurrentDictionary<int, ServerData> failedServers = new ConcurrentDictionary<int, ServerData>();

        /// <summary>
        /// Holds the last successful test list per server. A failed call leaves the previous entry
        /// in place.
        /// </summary>
        public ConcurrentDictionary<int, Dictionary<string, DiagnosticNode>> All { get; private set; } = new ConcurrentDictionary<int, Dictionary<string, DiagnosticNode>>();

        public TestListPoller(ActiveDiagnosticsProxyFactory adFactory, IOrionServersRepository serverProvider)
        {
            this.serverProvider = serverProvider;
            this.adFactory = adFactory;

            // All intervals are in milliseconds: a 100 ms loop step, an hourly full poll, a 20 s
            // wait per list call and a 5 min retry interval.
            this.sleepInterval = 100;
            this.pollServicesInterval = 3600 * 1000;
            this.serviceCallTimeout = 20 * 1000;
            this.pollServicesRetryInterval = 5 * 60 * 1000;

            this.worker = new Thread(this.StartPolling);
            this.worker.IsBackground = true;

            this.log.Info("TestListPoller created");
        }

        public TestListPoller(ActiveDiagnosticsProxyFactory adFactory, IOrionServersRepository serverProvider, int sleepInterval, int pollServicesInterval, int serviceCallTimeout, int pollServicesRetryInterval)
             : this(adFactory, serverProvider)
        {
            this.sleepInterval = sleepInterval;
            this.pollServicesInterval = pollServicesInterval;
            this.serviceCallTimeout = serviceCallTimeout;
            this.pollServicesRetryInterval = pollServicesRetryInterval;
        }

        private class ServerData
        {
            public OrionServer Server;
            public int Tries;
        }

        private bool IsStopping { get; set; }

        public bool IsStopped { get; private set; }

        /// <summary>
        /// Returns null for a server with no cached list.
        /// </summary>
        public Dictionary<string, DiagnosticNode> this[int serverId] => this.All.TryGetValue(serverId, out var serverData) ? serverData : null;

        public void Start()
        {
            // Once Stop has run, the poller can't be started again. Otherwise a second Start fails
            // in Thread.Start, because a thread can only be started once.
            if (this.IsStopping)
            {
                this.log.Warn("TestListPoller is stopped or being stopped.");
                return;
            }

            this.worker.Start();
            this.log.Info("TestListPoller started");
        }

        public void Stop()
        {
            this.IsStopping = true;
            var time = DateTime.Now;
            // Checks every sleepInterval. After more than five seconds the thread is aborted and
            // the poller is marked stopped, which ends the wait.
            while (!this.IsStopped)
            {
                Thread.Sleep(this.sleepInterval);
                if ((DateTime.Now - time).TotalSeconds > 5)
                {
                    this.worker.Abort();
                    this.IsStopped = true;
                    this.log.Info("Aborting TestListPoller");
                }
            }
            this.log.Info("TestListPoller stopped");
        }

        private void StartPolling()
        {
            this.log.Info("TestListPoller.StartPolling");
            while (!this.IsStopping)
            {
                // Both times are compared as milliseconds from DateTime's zero point, and the
                // stored dates are UTC, like now.
                var now = TimeSpan.FromTicks(DateTime.Now.ToUniversalTime().Ticks).TotalMilliseconds;
                var lastPollServices = TimeSpan.FromTicks(this.lastPollServicesDate.Ticks).TotalMilliseconds;

                if (now - lastPollServices >= this.pollServicesInterval)
                {
                    // Clearing first resets every retry count at each full poll.
                    this.failedServers.Clear();
                    this.Pool();
                    this.lastPollServicesDate = DateTime.Now.ToUniversalTime();
                }
                else if (this.failedServers.Count > 0)
                {
                    var lastPollFailedServices = TimeSpan.FromTicks(this.lastPollFailedServicesDate.Ticks).TotalMilliseconds;
                    if (now - lastPollFailedServices > this.pollServicesRetryInterval)
                    {
                        this.PollFailedServices();
                        this.lastPollFailedServicesDate = DateTime.Now.ToUniversalTime();
                    }
                }
                Thread.Sleep(this.sleepInterval);

                // Checked again after the sleep, so a Stop during the sleep ends the loop without
                // another poll.
                if (this.IsStopping)
                {
                    break;
                }
            }

            this.IsStopped = true;
        }

        private void PollFailedServices()
        {
            this.log.Info($"TestListPoller.PollFailedServices");
            // Copies the servers first, because List changes failedServers while it runs.
            Parallel.ForEach(this.failedServers.Values.Select(s => s.Server).ToList(), this.List);
        }

        private void Pool()
        {
            this.log.Trace("TestListPoller.Pool");
            IList<OrionServer> servers;
            try
            {
                servers = this.serverProvider.GetAllServers().ToList();
            }
            catch (Exception ex)
            {
                this.log.Warn($"Pool: {ex.Message}");
                return;
            }
            // Servers that are no longer returned lose their cached list. If reading the server
            // list fails, the method returns earlier and keeps the whole cache. The caller still
            // updates lastPollServicesDate, so the next full poll comes an interval later.
            foreach (var serverId in this.All.Keys.Except(servers.Select(s => s.ServerId)))
            {
                this.All.TryRemove(serverId, out _);
            }
            Parallel.ForEach(servers, this.List);
        }

        private void List(OrionServer server)
        {
            try
            {
                using (var cts = new CancellationTokenSource())
                {
                    var listTask = this.adFactory.Get(server).ListAsync();
                    // Waits up to serviceCallTimeout, and false means the call has not finished. A
                    // call that faults makes Wait throw, and the catch records that as a failure.
                    var result = listTask.Wait(this.serviceCallTimeout, cts.Token);
                    // Only a non-empty list counts as success. It replaces the cached entry and
                    // clears the server's failures.
                    if (result && listTask.Result != null && listTask.Result.Any())
                    {
                        this.All[server.ServerId] = listTask.Result;
                        this.RemoveFailedServer(server);
                    }
                    else
                    {
                        // An empty list is logged as such, and everything else, including a null
                        // list, is logged as a timeout. Both count as a failure.
                        if (result && listTask.Result != null && !listTask.Result.Any())
                        {
                            this.log.WarnFormat("No tests loaded for server: Name - {0}, Id - {1}", server.ServerName, server.ServerId);
                        }
                        else
                        {
                            this.log.WarnFormat("List timeout for server: Name - {0}, Id - {1}", server.ServerName, server.ServerId);
                            cts.Cancel();
                        }
                        this.AddFailedServer(server);
                    }
                }
            }
            catch (Exception ex)
            {
                this.AddFailedServer(server);
                this.log.Warn($"List(serverId:{server.ServerId}): {ex.Message}");
            }
        }

        private void RemoveFailedServer(OrionServer server)
        {
            if (this.failedServers.ContainsKey(server.ServerId))
            {
                this.failedServers.TryRemove(server.ServerId, out var serverData);
            }
        }

        private void AddFailedServer(OrionServer server)
        {
            // The first failure stores Tries = 1 and each further failure adds one. Passing
            // MaxTryNumber, on the thirteenth failure in a row, removes the entry, so the server
            // isn't retried until the next full poll.
            if (!this.failedServers.ContainsKey(server.ServerId))
            {
                this.failedServers.TryAdd(server.ServerId, new ServerData
                {
                    Server = server,
                    Tries = 1
                });
            }
            else
            {
                var serverData = this.failedServers[server.ServerId];
                serverData.Tries++;
                if (serverData.Tries > MaxTryNumber)
                {
                    this.failedServers.TryRemove(server.ServerId, out serverData);
                }
            }
        }
    }
}
