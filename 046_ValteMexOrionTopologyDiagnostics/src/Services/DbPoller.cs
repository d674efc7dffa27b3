/*
 * Background poller that reads this machine's diagnostic results from the repository and publishes
 * new or changed ones through IUpdateBroker. One background thread loops every sleep interval.
 * CheckDatabase queries the repository only once the poll interval has passed and, unless polling
 * always, only while RegisterCall was made within the last ten minutes. The _trackedTests
 * dictionary, used only on the worker thread, remembers each TestId's last stored end date. Stop
 * blocks until the loop ends or five seconds pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Castle.Core;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Logging;
using ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public sealed class DbPoller : IStartable
    {
        private static readonly Log s_logger = new Log(typeof (DbPoller));
        /// <summary>
        /// Ten minutes. When _pollAlways is false, polling pauses once this long has passed since
        /// the last RegisterCall and resumes after the next call.
        /// </summary>
        private const int SlidingExpirationIntervalSeconds = 600;

        private readonly IActiveDiagnosticResultsRepository _adrRepository;
        private readonly IUpdateBroker _updateBroker;
        private readonly int _sleepIntervalMilliseconds;
        private readonly int _pollDbIntervalMilliseconds;
        /// <summary>
        /// The two-argument constructor leaves this false, while the longer constructor defaults it
        /// to true.
        /// </summary>
        private readonly bool _pollAlways;

        private readonly Thread _worker;
        private readonly Dictionary<string, DateTime> _trackedTests = new Dictionary<string, DateTime>();
        /// <summary>
        /// Starting at MinValue makes IsPollExpired return true until the first RegisterCall when
        /// _pollAlways is false.
        /// </summary>
        private DateTime _lastConnectDate = DateTime.MinValue;
        /// <summary>
        /// Starting at MinValue makes the first CheckDatabase query the repository at once.
        /// </summary>
        private DateTime _lastPollDbDate = DateTime.MinValue;

        public DbPoller(IActiveDiagnosticResultsRepository adrRepository, IUpdateBroker updateBroker)
        {
            Require.NotNull(adrRepository, nameof(adrRepository));
            Require.NotNull(updateBroker, nameof(updateBroker));

            _updateBroker = updateBroker;
            _adrRepository = adrRepository;

            _sleepIntervalMilliseconds = 100;
            _pollDbIntervalMilliseconds = 2000;

            _worker = new Thread(StartPolling)
            {
                IsBackground = true
            };

            s_logger.Info("DbPoller created.");
        }

        public DbPoller(IActiveDiagnosticResultsRepository adrRepository, IUpdateBroker updateBroker,
            int sleepIntervalMilliseconds, int pollDbIntervalMilliseconds, bool pollAlways = true)
            : this(adrRepository, updateBroker)
        {
            _sleepIntervalMilliseconds = sleepIntervalMilliseconds;
            _pollDbIntervalMilliseconds = pollDbIntervalMilliseconds;
            _pollAlways = pollAlways;
        }

        private bool IsStopping { get; set; }

        public bool IsStopped { get; private set; }

        /// <summary>
        /// Start may run only once, because a Thread cannot be started twice. After Stop it logs an
        /// error and returns.
        /// </summary>
        public void Start()
        {
            if (IsStopping)
            {
                s_logger.ErrorFormat("DbPoller is stopped or being stopped.");
                return;
            }

            _worker.Start();
            s_logger.Info("DbPoller started.");
        }

        /// <summary>
        /// Checks IsStopped every sleep interval. If the worker has not finished after five
        /// seconds, which is about 50 waits at the default 100 ms, the thread is aborted and marked
        /// stopped.
        /// </summary>
        public void Stop()
        {
            IsStopping = true;

            // we expect the _worker to exit as soon as it checks IsStopping
            var stopRequested = DateTime.Now;
            while (!IsStopped)
            {
                Thread.Sleep(_sleepIntervalMilliseconds);
                if (((DateTime.Now) - stopRequested).TotalSeconds > 5)
                {
                    _worker.Abort();
                    IsStopped = true;
                    s_logger.Info("Aborting DbPoller.");
                }
            }

            s_logger.Info("DbPoller stopped.");
        }

        /// <summary>
        /// Resets the ten-minute sliding window used by IsPollExpired.
        /// </summary>
        public void RegisterCall()
        {
            _lastConnectDate = DateTime.Now;
        }

        private void StartPolling()
        {
            s_logger.Info("StartPolling.");
            while (!IsStopping)
            {
                CheckDatabase();
                Thread.Sleep(_sleepIntervalMilliseconds);

                if (IsStopping)
                {
                    break;
                }
            }
            IsStopped = true;
        }

        private void CheckDatabase()
        {
            if (IsPollExpired())
            {
                return;
            }

            if (!IsTimeFor(_lastPollDbDate, _pollDbIntervalMilliseconds))
            {
                return;
            }

            try
            {
                var completedTests = PollDatabase();
                if (completedTests != null)
                {
                    NotifyWebCompleted(completedTests);
                }

                // Updated only after a successful poll, so after an exception the next loop, one
                // sleep interval later, tries again.
                _lastPollDbDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                s_logger.Error("CheckDatabase: ", ex);
            }
        }

        private bool IsPollExpired()
        {
            if (_pollAlways)
            {
                return false;
            }

            var delta = DateTime.Now - _lastConnectDate;
            return delta.TotalSeconds > SlidingExpirationIntervalSeconds;
        }

        private List<ActiveDiagnosticResult> PollDatabase()
        {
            // Results are listed for this machine's name; a null or empty list means nothing is
            // published.
            IList results = _adrRepository.List(Environment.MachineName);
            if (results == null || results.Count == 0)
            {
                return null;
            }

            var completedTests = new List<ActiveDiagnosticResult>();
            // Each element is cast to ActiveDiagnosticResult; an element of another type throws,
            // and CheckDatabase logs the exception.
            foreach (ActiveDiagnosticResult adr in results)
            {
                // if this is a new test result, add to the tracking dictionary
                if (_trackedTests.TryGetValue(adr.TestId, out DateTime oldEndDate))
                {
                    // if test wasn`t completed before
                    if (adr.EndDate <= oldEndDate)
                    {
                        // An unchanged or earlier EndDate means nothing new, so the result is not
                        // published.
                        continue;
                    }
                    _trackedTests[adr.TestId] = adr.EndDate;
                }
                else
                {
                    // A new TestId is stored with MinValue and published now. On the next poll any
                    // real EndDate is later than MinValue, so the result is published a second
                    // time and its EndDate stored. After that it is published only when EndDate
                    // grows.
                    _trackedTests.Add(adr.TestId, DateTime.MinValue);
                }

                completedTests.Add(adr);
            }

            return completedTests;
        }

        private void NotifyWebCompleted(List<ActiveDiagnosticResult> completedTests)
        {
            foreach (var completedTest in completedTests)
            {
                _updateBroker.PublishDiagnosticResult(completedTest);
            }
        }

        /// <summary>
        /// True only when strictly more than msInterval milliseconds have passed; a lastDate of
        /// MinValue always counts as due.
        /// </summary>
        private static bool IsTimeFor(DateTime lastDate, int msInterval)
        {
            var delta = DateTime.Now - lastDate;
            return delta.TotalMilliseconds > msInterval;
        }
    }
}
