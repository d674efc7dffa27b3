/*
 * Runs one diagnostics session across a fixed set of servers and their objects, then tracks
 * progress until every started object finishes. Start launches all objects, with servers handled
 * in parallel, records each successful start with its execution token, then starts a worker
 * thread. The worker polls each running object's progress through its server proxy, reports it,
 * and removes objects whose state is no longer Running. It stops when nothing remains and clears
 * IsPolling. Cancel stops one object through its server and removes it from tracking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public class DiagnosticPoller
    {
        private readonly TimeSpan pollServicesInterval;
        private readonly TimeSpan sleepInterval;
        private readonly ILogger log;
        private readonly DiagnosticsProxyFactory diagFactory;
        private readonly Thread worker;

        /// <summary>
        /// Objects grouped by server, as given to the constructor; the count of all objects seeds
        /// objectsToRunCount.
        /// </summary>
        private readonly IDictionary<OrionServer, List<DiagnosticsObject>> diagObjectsByServers;
        /// <summary>
        /// Maps each object that started successfully to the token used to poll or cancel it; the
        /// worker loop runs while this is non-empty.
        /// </summary>
        private readonly ConcurrentDictionary<DiagnosticsObject, ExecutionToken> runningDiagObjects =
            new ConcurrentDictionary<DiagnosticsObject, ExecutionToken>();

        private readonly IDiagnosticsReporter reporter;
        /// <summary>
        /// Starts at MinValue so the first wake-up always polls.
        /// </summary>
        private DateTime lastPollDate = DateTime.MinValue;
        /// <summary>
        /// Counts objects not yet launched. Each server's count is subtracted after its objects are
        /// attempted, whether they started or not. Parallel.ForEach returns only after all servers
        /// finish, so the count is zero by the time the worker starts.
        /// </summary>
        private int objectsToRunCount;

        public DiagnosticPoller(IDictionary<OrionServer, List<DiagnosticsObject>> diagObjectsByServers, DiagnosticsProxyFactory diagFactory, IDiagnosticsReporter reporter, Func<Type, ILogger> loggerFactory)
        {
            this.log = loggerFactory(GetType());
            this.reporter = reporter;
            this.diagObjectsByServers = diagObjectsByServers;
            this.objectsToRunCount = diagObjectsByServers.Values.SelectMany(x => x).Count();
            this.diagFactory = diagFactory;
            sleepInterval = TimeSpan.FromMilliseconds(250);
            pollServicesInterval = TimeSpan.FromSeconds(1);
            worker = new Thread(DoPolling) { IsBackground = true };
            log.Info("Created");
        }

        /// <summary>
        /// Same as the first constructor but with timings in milliseconds; for example, 250 and
        /// 1000 reproduce the defaults.
        /// </summary>
        public DiagnosticPoller(IDictionary<OrionServer, List<DiagnosticsObject>> diagObjectsByServers, DiagnosticsProxyFactory diagFactory, IDiagnosticsReporter reporter, Func<Type, ILogger> loggerFactory, int sleepInterval, int pollServicesInterval) : this(diagObjectsByServers, diagFactory, reporter, loggerFactory)
        {
            this.sleepInterval = TimeSpan.FromMilliseconds(sleepInterval);
            this.pollServicesInterval = TimeSpan.FromMilliseconds(pollServicesInterval);
        }

        public bool IsPolling { get; private set; }

        /// <summary>
        /// Returns null if already polling; otherwise a snapshot of the keys of the objects that
        /// started. Objects that failed to start are only reported as Error and are not returned.
        /// </summary>
        public IEnumerable<DiagnosticsObject> Start(ExecutionParameters executionParameters)
        {
            lock (this.runningDiagObjects)
            {
                if (this.IsPolling)
                {
                    log.Error("Already started");
                    return null;
                }
                this.IsPolling = true;
                // Servers start in parallel from one executionParameters instance; each entity is
                // run with its own copy that carries its EntityId and EntityType.
                Parallel.ForEach(this.diagObjectsByServers.Keys, server =>
                {
                    this.Start(server, diagObjectsByServers[server], executionParameters);
                    // Interlocked is needed because server bodies run on several threads at once.
                    Interlocked.Add(ref this.objectsToRunCount, -this.diagObjectsByServers[server].Count);
                });

                // Started only after every server body has finished, so the worker never sees a
                // partly filled dictionary.
                this.worker.Start();
                return this.runningDiagObjects.Keys;
            }
        }

        /// <summary>
        /// The indexer throws if the object is not running, and that lands in the catch with only a
        /// log entry and no status report. On success the object is removed before the next poll
        /// and reported as Cancelled.
        /// </summary>
        public void Cancel(DiagnosticsObject diagObject)
        {
            if (diagObject == null)
            {
                log.Warn(string.Format("Cannot cancel not running diagnostics object with ID = {0}.", diagObject?.Id));
                return;
            }
            try
            {
                this.diagFactory.Get(diagObject.OrionServer).CancelDiagnostics(this.runningDiagObjects[diagObject]);
                ExecutionToken execToken;
                this.runningDiagObjects.TryRemove(diagObject, out execToken);
                log.Info(string.Format("Cancelled called on diagnostics object with ID = {0}.", diagObject.Id));
                this.reporter.ReportStatus(diagObject, DiagnosticsRunStatus.Cancelled);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Cancel of diagnostics object with ID = {0} error:", diagObject.Id), ex);
            }
        }

        /// <summary>
        /// Objects on one server start one after another. A failure, whether a false result or an
        /// exception, is reported as Error and the loop moves on to the next object.
        /// </summary>
        private void Start(OrionServer server, IEnumerable<DiagnosticsObject> diagObjects, ExecutionParameters executionParameters)
        {
            foreach (var diagObject in diagObjects)
            {
                try
                {
                    var parameters = executionParameters;
                    if (diagObject.IsEntity)
                    {
                        parameters = new ExecutionParameters
                        {
                            IgnoreFilesOlderThanDays = executionParameters.IgnoreFilesOlderThanDays,
                            ZipFilePath = executionParameters.ZipFilePath,
                            IncludedGroups = executionParameters.IncludedGroups,
                            IncludedTasks = executionParameters.IncludedTasks,
                            EntityId = diagObject.Id.Id,
                            EntityType = diagObject.Id.Type.GetSwisEntity()
                        };
                    }
                    // InitCollection receives the server's run result and decides whether the
                    // start counts. Only then is the token read from CurrentResult, tracked, and
                    // Running reported.
                    if (diagObject.InitCollection(this.diagFactory.Get(server).RunDiagnostics(parameters)))
                    {
                        log.Info(string.Format("Started diagnostics object with ID= {0} on server ID = {1}", diagObject.Id, server.ServerId));
                        this.runningDiagObjects.TryAdd(diagObject, diagObject.CurrentResult.Token);
                        this.reporter.ReportStatus(diagObject, DiagnosticsRunStatus.Running);
                        continue;
                    }
                    log.Warn(string.Format("Cannot start diagnostics object with ID = {0} on server ID = {1}, state is {2}", diagObject.Id, server.ServerId, diagObject.CurrentResult.Token.StartState));
                    this.reporter.ReportStatus(diagObject, DiagnosticsRunStatus.Error);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Start of diagnostics object with ID = {0} on server ID = {1} error:", diagObject.Id, server.ServerId), ex);
                    this.reporter.ReportStatus(diagObject, DiagnosticsRunStatus.Error);
                }
            }
        }

        /// <summary>
        /// Wakes every sleepInterval but polls only when pollServicesInterval has passed since
        /// lastPollDate; with the 250 ms and 1 s defaults, about every fourth wake-up polls. The
        /// body runs at least once, and the loop ends when no object is running and none is waiting
        /// to start.
        /// </summary>
        private void DoPolling()
        {
            log.Debug("StartPolling");
            do
            {
                Thread.Sleep(this.sleepInterval);
                if (DateTime.UtcNow - this.lastPollDate < this.pollServicesInterval)
                    continue;

                var finished = this.Poll();
                foreach (var finishedDiagObj in finished)
                {
                    ExecutionToken execToken;
                    this.runningDiagObjects.TryRemove(finishedDiagObj, out execToken);
                }
            }
            while (this.runningDiagObjects.Count > 0 || this.objectsToRunCount != 0);
            log.Debug("EndPolling");
            this.IsPolling = false;
        }

        /// <summary>
        /// lastPollDate is set after each item, so when nothing is running it stays unchanged and
        /// the next wake-up polls again. Any state other than Running marks the object for removal
        /// by the caller.
        /// </summary>
        private IEnumerable<DiagnosticsObject> Poll()
        {
            var completed = new List<DiagnosticsObject>();
            foreach (var diagObjToken in this.runningDiagObjects)
            {
                var progress = this.PollItem(diagObjToken.Key);
                this.reporter.ReportPoll(diagObjToken.Key, DiagnosticsResult.StateToRunStatus(progress.State), progress.TotalTaskCount, progress.CompletedTaskCount);
                if (progress.State != DiagnosticsState.Running)
                    completed.Add(diagObjToken.Key);
                this.lastPollDate = DateTime.UtcNow;
            }
            return completed;
        }

        /// <summary>
        /// A proxy exception is logged and turned into DiagnosticsProgress.Error, so one failing
        /// server does not end the polling loop.
        /// </summary>
        private DiagnosticsProgress PollItem(DiagnosticsObject diagObject)
        {
            log.Trace(string.Format("Poll diagnostics object with ID = {0}", diagObject.Id));
            try
            {
                return this.diagFactory.Get(diagObject.OrionServer).GetDiagnosticsProgress(this.runningDiagObjects[diagObject]);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Poll diagnostics object with ID = {0} error:", diagObject.Id), ex);
            }
            return DiagnosticsProgress.Error;
        }
    }
}
