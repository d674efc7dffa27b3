/*
 * Runs a background thread that reads active diagnostic results from the repository and pushes
 * each newly finished test to clients through the update broker. The thread wakes every
 * sleepInterval milliseconds but queries the database at most once per pollDbInterval. It
 * remembers the latest end date seen per server and test, so each finished run is published once.
 * Unless pollAlways is set, polling pauses once ten minutes pass without RegisterCall. Start
 * launches the thread, and Stop sets a flag that the loop checks before it exits.
 */
using Castle.Core;
using ValteMex.Logging;
using ValteMex.Orion.HealthPage.WebApi.DataAccess;
using ValteMex.Orion.HealthPage.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ValteMex.Orion.HealthPage.WebApi.Hubs
{
    public class DbPoller : IPoller, IStartable
    {
        /// <summary>
        /// Idle time, in seconds, after the last RegisterCall beyond which polling is skipped when
        /// pollAlways is false.
        /// </summary>
        private const int SlidingExpirationInterval = 600; // seconds = 10 minutes
        private readonly int pollDbInterval;
        private readonly int sleepInterval;
        private readonly IUpdateBroker hub;
        private readonly IActiveDiagnosticResultsRepository dataAccess;
        private readonly Log log = new Log();
        private readonly Thread worker;
        /// <summary>
        /// Left false by the two-argument constructor, so on that path polling expires, while the
        /// longer constructor defaults it to true.
        /// </summary>
        private readonly bool pollAlways;

        /// <summary>
        /// Starts at MinValue, so with pollAlways false nothing is polled until the first
        /// RegisterCall.
        /// </summary>
        private DateTime lastConnectDate;
        private DateTime lastPollDbDate = DateTime.MinValue;
        /// <summary>
        /// Server id to test id to the latest EndDate already published for that test.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, DateTime>> trackedTests = new Dictionary<int, Dictionary<string, DateTime>>();

        public DbPoller(IActiveDiagnosticResultsRepository dataAccess, IUpdateBroker hub)
        {
            this.hub = hub;
            this.dataAccess = dataAccess;

            sleepInterval = 100;
            pollDbInterval = 2000;
            lastConnectDate = DateTime.MinValue;
            worker = new Thread(StartPolling) {IsBackground = true};
            log.Info($"DbPoller created");
        }

        public DbPoller(IActiveDiagnosticResultsRepository dataAccess, IUpdateBroker hub, int sleepInterval,
            int pollDbInterval, bool pollAlways = true)
            : this(dataAccess, hub)
        {
            this.sleepInterval = sleepInterval;
            this.pollDbInterval = pollDbInterval;
            this.pollAlways = pollAlways;
        }

        private bool IsStopping { get; set; }
        public bool IsStopped { get; private set; }

        public void Start()
        {
            if (IsStopping)
            {
                log.ErrorFormat("DbPoller is stopped or being stopped.");
                return;
            }

            worker.Start();
            log.Info($"DbPoller started");
        }

        /// <summary>
        /// Checks every sleepInterval for the worker to finish; after five seconds the thread is
        /// aborted and treated as stopped.
        /// </summary>
        public void Stop()
        {
            IsStopping = true;
            var stopStart = DateTime.Now;
            while (!IsStopped)
            {
                Thread.Sleep(sleepInterval);
                // abort thread if it's been 5 seconds and worker thread is still not done
                if ((DateTime.Now - stopStart).TotalSeconds > 5)
                {
                    worker.Abort();
                    IsStopped = true;
                    log.Info($"Aborting DbPoller");
                }
            }

            log.Info($"DbPoller stopped");
        }

        public virtual void RegisterCall()
        {
            lastConnectDate = DateTime.Now;
        }

        /// <summary>
        /// With the defaults of a 100 ms sleep and a 2000 ms interval, the stop flag is seen about
        /// ten times a second while the database is queried roughly every two seconds.
        /// </summary>
        private void StartPolling()
        {
            log.Info($"StartPolling");
            while (!IsStopping)
            {
                CheckDatabase();
                Thread.Sleep(sleepInterval);

                //if we are stopping just leave the loop
                if (IsStopping)
                {
                    break;
                }
            }

            IsStopped = true;
        }

        private void CheckDatabase()
        {
            try
            {
                // lastPollDbDate starts at MinValue, so the first eligible pass queries at once;
                // it is set only after a successful poll, so after an exception the next pass, one
                // sleep later, tries again.
                if (!IsPollExpired() && IsTimeFor(lastPollDbDate, pollDbInterval))
                {
                    var completedTests = PollDatabase();
                    if (completedTests != null)
                    {
                        NotifyWebCompleted(completedTests);
                    }

                    lastPollDbDate = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so one failed query does not end the worker
                // loop.
                log.ErrorFormat("CheckDatabase: {0}", e);
            }
        }

        private bool IsPollExpired()
        {
            var expired = false;
            if (!pollAlways)
            {
                expired = (DateTime.Now - lastConnectDate).TotalSeconds > SlidingExpirationInterval;
            }

            return expired;
        }

        /// <summary>
        /// Returns null when the repository gives no rows, otherwise only rows whose EndDate is
        /// later than the recorded one; a test first seen ending at 10:00 is returned, the same
        /// 10:00 row on the next poll is skipped, and a later 10:05 row is returned again.
        /// </summary>
        private List<ActiveDiagnosticResult> PollDatabase()
        {
            var tests = dataAccess.List();
            if (tests != null && tests.Count > 0)
            {
                var filteredTests = new List<ActiveDiagnosticResult>();
                foreach (var test in tests)
                {
                    if (!trackedTests.ContainsKey(test.ServerId))
                    {
                        trackedTests.Add(test.ServerId, new Dictionary<string, DateTime>());
                    }

                    var trackedServerTests = trackedTests[test.ServerId];

                    if (!trackedServerTests.ContainsKey(test.TestId))
                    {
                        trackedServerTests.Add(test.TestId, DateTime.MinValue);
                    }

                    if (test.EndDate > trackedServerTests[test.TestId])
                    {
                        trackedServerTests[test.TestId] = test.EndDate;
                        filteredTests.Add(test);
                    }
                }

                return filteredTests;
            }

            return null;
        }

        private void NotifyWebCompleted(List<ActiveDiagnosticResult> completedTests)
        {
            foreach (var test in completedTests)
            {
                hub.PublishDiagnosticResult(test);
            }
        }

        private static bool IsTimeFor(DateTime lastDate, int msInterval)
        {
            return (DateTime.Now - lastDate).TotalMilliseconds > msInterval;
        }
    }
}
