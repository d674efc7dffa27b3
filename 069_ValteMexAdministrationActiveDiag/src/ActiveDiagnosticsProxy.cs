/*
 * Loads the diagnostic nodes of one contract, lists them, and runs requested tests in the
 * background one request at a time. The constructor calls CreateContract, which gets the contract
 * from the supplied factory and indexes its nodes by full name into allTasks and
 * allNodeDescriptions. Run and RunAll put a job on a queue and start a worker. ProcessTaskQueue
 * lets only one worker drain that queue, and RunTask runs each test, saves its result and wakes
 * other jobs waiting on the same test. runningTasks is shared by RunTask and ListRunning and
 * records which job currently owns each running test id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.ActiveDiagnosticsService.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public class ActiveDiagnosticsProxy : IDisposable
    {
        /// <summary>
        /// Any failure while loading the contract is logged and rethrown, including a duplicate
        /// node name rejected by Dictionary.Add, so no half-built proxy reaches the caller.
        /// </summary>
        public ActiveDiagnosticsProxy(ILogger log, IActiveDiagnosticsServiceDataAccess activeDiagnosticsServiceDataAccess,
                 Func<IContractWrapper> contractFunc)
        {
            try
            {
                this.log = log;
                this.activeDiagnosticsServiceDataAccess = activeDiagnosticsServiceDataAccess;
                this.contractFunc = contractFunc;
                CreateContract();
            }
            catch (Exception e)
            {
                log.Error(String.Format("ctor: {0}", e));
                throw;
            }
        }

        /// <summary>
        /// False after Dispose, because Dispose sets contract to null, and also whenever the
        /// contract itself reports that it is not valid.
        /// </summary>
        public bool IsValid { get { return contract != null && contract.IsValid; } }

        public void Dispose()
        {
            // Uses contractLock, the same lock CreateContract holds, so a contract is not disposed
            // while it is being loaded.
            lock (contractLock)
            {
                if (contract != null)
                    contract.Dispose();
                contract = null;
            }
        }

        /// <summary>
        /// Returns the dictionary CreateContract built, keyed by node full name; callers get that
        /// same instance, not a copy.
        /// </summary>
        public Dictionary<string, DiagnosticNode> List()
        {
            return allNodeDescriptions;
        }

        /// <summary>
        /// Groups the running test ids by the job that started them; a job that is only waiting on
        /// another job's run of a test is not listed for it. For example, tests A and B owned by
        /// job J1 give {J1: [A, B]}.
        /// </summary>
        public Dictionary<Guid, List<string>> ListRunning()
        {
            var running = new Dictionary<Guid, List<string>>();

            lock (runningTasks)
            {
                foreach (var testId in runningTasks.Keys)
                {
                    ResultWrapper task = runningTasks[testId];
                    if (!running.ContainsKey(task.JobId))
                    {
                        running.Add(task.JobId, new List<string>());
                    }
                    running[task.JobId].Add(testId);
                }
            }

            return running;
        }

        public void Run(Guid jobId, TestRunInfo[] runInfos)
        {
            EnqueueTasks(jobId, runInfos);
        }

        public void RunAll()
        {
            // Starts every known node under a fresh job id, with one TestRunInfo per node name.
            EnqueueTasks(Guid.NewGuid(), allTasks.Keys.Select(key => new TestRunInfo(key)).ToArray());
        }

        private void CreateContract()
        {
            lock (contractLock)
            {
                allTasks.Clear();
                allNodeDescriptions.Clear();

                contract = contractFunc.Invoke();

                foreach (INodeWrapper node in contract.Nodes)
                {
                    this.allTasks.Add(node.FullName, node);
                }

                // Each description is the node's Result, keyed by the same full name as allTasks,
                // so List and RunTask share one set of ids.
                this.allNodeDescriptions = allTasks.Keys.ToDictionary(id => id, id => allTasks[id].Result);
                log.InfoFormat("ActiveDiagnosticsProxy: total nodes {0}", this.allNodeDescriptions.Count);
            }
        }

        private void EnqueueTasks(Guid jobId, TestRunInfo[] runInfos)
        {
            // The request is queued under isRunningLock before the worker starts, so either the
            // new worker or one already draining the queue is sure to find it.
            lock (isRunningLock)
            {
                queue.Enqueue(new KeyValuePair<Guid, TestRunInfo[]>(jobId, runInfos));
            }

            Task.Factory.StartNew(ProcessTaskQueue);
        }

        private void ProcessTaskQueue()
        {
            lock (isRunningLock)
            {
                // Another worker is already draining the queue. It rechecks the queue under this
                // lock before clearing isRunning, so the new request is not left behind.
                if (isRunning)
                {
                    return;
                }
                if (0 == queue.Count)
                {
                    return;
                }
                isRunning = true;
            }

            // Requests are taken one at a time in arrival order, and the tests of one request run
            // one after another on this thread.
            while (true)
            {
                KeyValuePair<Guid, TestRunInfo[]> request;
                lock (isRunningLock)
                {
                    // Clearing isRunning in the same locked block as the empty check keeps
                    // EnqueueTasks from adding a request that no worker would pick up.
                    if (0 == queue.Count)
                    {
                        isRunning = false;
                        break;
                    }
                    request = queue.Dequeue();
                }
                foreach (var runInfo in request.Value)
                {
                    RunTask(request.Key, runInfo);
                }
            }
        }

        private void RunTask(Guid jobId, TestRunInfo runInfo)
        {
            bool isOwner = false;

            // Unknown test ids are logged and skipped without touching runningTasks.
            if (!allTasks.ContainsKey(runInfo.TestId))
            {
                log.Error($"Run: test {runInfo.TestId} was not found for job {jobId}.");
                return;
            }

            try
            {
                ResultWrapper task;
                // The first job to ask for a test id becomes its owner and runs it. A job that
                // asks while that run is in progress gets the owner's ResultWrapper and waits, so
                // the test does not run twice.
                lock (runningTasks)
                {
                    if (!runningTasks.ContainsKey(runInfo.TestId))
                    {
                        runningTasks.Add(runInfo.TestId, new ResultWrapper(jobId));
                        isOwner = true;
                    }
                    task = runningTasks[runInfo.TestId];
                }

                if (isOwner)
                {
                    log.Info($"Run: starting new test {runInfo.TestId} for jobId {jobId}.");
                    task.Result = allTasks[runInfo.TestId].Run(runInfo.Arguments);

                    // A failed save is only logged; the waiting jobs are still released below.
                    if (!activeDiagnosticsServiceDataAccess.Save(task.Result, jobId, runInfo.Arguments))
                    {
                        log.Error("Saving data for " + runInfo.TestId + " failed.");
                    }

                    task.Ready.Set();
                }
                else
                {
                    log.Info($"Run: waiting for test {runInfo.TestId} to complete, jobId {jobId}.");
                    task.Ready.WaitOne();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the test or the save are logged and swallowed, so the queue
                // worker carries on with the next test.
                log.Error("Run exception: ", e);
            }
            finally
            {
                // Only the owner removes the entry, so a later request for the same id starts a
                // fresh run.
                if (isOwner)
                {
                    lock (runningTasks)
                    {
                        runningTasks.Remove(runInfo.TestId);
                    }
                }
            }

            log.Info($"Run: test {runInfo.TestId} finished, jobId {jobId}.");
        }

        private Dictionary<string, INodeWrapper> allTasks = new Dictionary<string, INodeWrapper>();
        private Dictionary<string, DiagnosticNode> allNodeDescriptions = new Dictionary<string, DiagnosticNode>();
        private Dictionary<string, ResultWrapper> runningTasks = new Dictionary<string, ResultWrapper>();

        private Queue<KeyValuePair<Guid, TestRunInfo[]>> queue = new Queue<KeyValuePair<Guid, TestRunInfo[]>>();
        private IContractWrapper contract;
        private Func<IContractWrapper> contractFunc;

        private object contractLock = new object();
        private bool isRunning;
        private object isRunningLock = new object();
        private readonly ILogger log;
        private readonly IActiveDiagnosticsServiceDataAccess activeDiagnosticsServiceDataAccess;
    }
}
