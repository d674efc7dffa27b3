/*
 * Runs or imports diagnostic suites away from the UI thread while showing progress, the names of
 * running suites and the issues found, then moves the wizard to an outcome page or back to the
 * previous page. RunAction makes this view model the current page and starts a BackgroundWorker
 * whose DoWork hosts a separate thread that can be aborted. For a scan, each selected suite gets
 * its own DiagnosticEngine, and the suites run in parallel through RunSuite. RunSuite updates the
 * shared running-task list under a lock, queues issues in a concurrent queue and reports progress.
 * ProgressChanged empties that queue into the issue collections and raises change notifications,
 * and RunWorkerCompleted detaches the worker and chooses the next page from the executed suites.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    internal class ProgressViewModel : ViewModelBase
    {
        
        #region Variables and Constants

        // Constants
        private const int topTaskcount = 5;

        // Private variables
        private readonly ActiveDiagnosticsViewModel _godViewModel;
        private ViewModelBase _previousPage;
        private readonly DiagnosticsActionType _actionType;
        private readonly IList<TaskSuiteViewModel> _suites;
        private readonly ISuiteExecutionContext _context;
        /// <summary>
        /// Created on each RunAction and set to null on completion; ReportProgress checks for null,
        /// so a report made after completion does nothing.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Thread that runs the scan or import, kept so that CancelCollect can abort it and join
        /// it.
        /// </summary>
        private Thread _killableThread;
        /// <summary>
        /// Filled by parallel RunSuite calls and emptied only in backgroundWorker_ProgressChanged,
        /// so the issue collections are changed in one place.
        /// </summary>
        private ConcurrentQueue<CustomerIssue> _newIssues = new ConcurrentQueue<CustomerIssue>();
        private int _progressValue;
        /// <summary>
        /// Result of the worker; it stays null when the import or scan fails, and that sends the
        /// wizard back to the previous page.
        /// </summary>
        private IList<IDiagnosticSuiteNode> _executedSuites;
        /// <summary>
        /// Set once by CancelCollect, so later cancel and skip requests are ignored.
        /// </summary>
        private bool _aborted;

        /// <summary>
        /// Number of finished suites, incremented atomically by the parallel RunSuite calls.
        /// </summary>
        private int _currentTaskIndex;
        /// <summary>
        /// RunDiagnostics replaces this with the selected suite count before any progress is
        /// reported.
        /// </summary>
        private int _totalTaskCount = 2;
        /// <summary>
        /// Names of the suites now executing; RunSuite changes it only while holding
        /// _runningTasksLock.
        /// </summary>
        private readonly List<string> _runningTasks = new List<string>();
        private readonly object _runningTasksLock = new object();

        private readonly ObservableCollection<ICustomerIssue> _issues = new ObservableCollection<ICustomerIssue>();
        private readonly ObservableCollection<ICustomerIssue> _possibleIssues = new ObservableCollection<ICustomerIssue>();

        /// <summary>
        /// One engine for each selected suite, kept so that SkipAllWaitingTests can reach every
        /// engine; cleared after the run or on cancel.
        /// </summary>
        private readonly Dictionary<TaskSuiteViewModel, DiagnosticEngine> _suiteEngines = new Dictionary<TaskSuiteViewModel, DiagnosticEngine>();

        private string _taskDetails;

        // Static variables
        private static readonly Log _log = new Log();

        #endregion

        #region Constructors

        public ProgressViewModel(DiagnosticsActionType actionType, IList<TaskSuiteViewModel> suites, ISuiteExecutionContext context, string importFileName, ActiveDiagnosticsViewModel godViewModel)
        {
            _actionType = actionType;
            _suites = suites;
            _context = context;
            _importfileName = importFileName;
            _godViewModel = godViewModel;
        }

        #endregion

        #region Properties

        public string ProgressCaption { get { return Resources.Wizard_TestsInProgressPleaseWait; } }

        public int ProgressValue
        {
            // Never reports less than 2, so the bar shows some progress even at 0%.
            get { return Math.Max(2, _progressValue); }
            set
            {
                _progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public string TaskDetails
        {
            get { return _taskDetails; }
            set
            {
                _taskDetails = value;
                OnPropertyChanged("TaskDetails");
            }
        }

        public IList<ICustomerIssue> Issues
        {
            get { return _issues; }
        }

        /// <summary>
        /// Example: with 7 running suites and a limit of 5 this returns 2; with 5 or fewer it
        /// returns 0.
        /// </summary>
        public int SkipCount
        {
            get
            {
                if (_runningTasks.Count <= topTaskcount)
                    return 0;
                else
                    return _runningTasks.Count - topTaskcount;
            }
        }
        
        /// <summary>
        /// Names are appended as suites start, so skipping SkipCount entries leaves a snapshot
        /// array of the newest topTaskcount names.
        /// </summary>
        public IEnumerable RunningTasks
        {
            get
            {
                return _runningTasks.Skip(SkipCount).ToArray();
            }
        }

        private void RemoveRunningTask(string taskName)
        {
            if (_runningTasks.Contains(taskName))
                _runningTasks.Remove(taskName);
        }

        private void AddRunningTask(string taskName)
        {
            if (!_runningTasks.Contains(taskName))
                _runningTasks.Add(taskName);
        }
        
        public bool IssuesFound
        {
            get { return _issues.Any(); }
        }

        public IList<ICustomerIssue> PossibleIssues
        {
            get { return _possibleIssues; }
        }

        public bool PossibleIssuesFound
        {
            get { return _possibleIssues.Any(); }
        }

        public ICommand CancelCommand
        {
            // A new command is built on each read, and it can always execute.
            get { return new RelayCommand((anything) => CancelCollect()); }
        }

        public ICommand SkipCommand
        {
            get { return new RelayCommand((anything) => SkipAllWaitingTests()); }
        }

        // fucus on upgrade issue
        private bool IsUpgradeScenario => _godViewModel.UpgradeScanAvailable && _context != null && _context.Scenario == SuiteExecutionScenario.Upgrade;
        /// <summary>
        /// Together with IsUpgradeScenario, this makes ConsumeIssue use the preflight issue flags;
        /// both are false when no context was given.
        /// </summary>
        public bool IsFreshScenario => _context != null && _context.Scenario == SuiteExecutionScenario.Fresh;

        #endregion

        #region Interface Methods
        
        public void RunAction()
        {
            // The current page is saved before the switch so that completion can return to it when
            // there are no results.
            _previousPage = _godViewModel.CurrentPage;
            _godViewModel.CurrentPage = this;

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += backgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.RunWorkerAsync();
        }
        #endregion

        #region Helpers

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The work runs on its own thread so that CancelCollect can abort it; Join keeps
            // DoWork, and so the completion event, waiting until that thread ends.
            _killableThread = new Thread(RunDiagnosticsAction) { IsBackground = true };
            _killableThread.Start();
            _killableThread.Join();
        }
        private void RunDiagnosticsAction()
        {
            // Any other action type leaves _executedSuites null.
            if (_actionType == DiagnosticsActionType.Scan || _actionType == DiagnosticsActionType.UpgradeScan)
            {
                _executedSuites = RunDiagnostics();
            }
            else if (_actionType == DiagnosticsActionType.Import)
            {
                _executedSuites = ImportResults();
            }
        }


        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState holds the "more running" text built by ReportProgress, or an empty string.
            ProgressValue = e.ProgressPercentage;
            TaskDetails = e.UserState as string;

            CustomerIssue issue;
            // Issues queued by worker threads are moved into the observable collections here, on
            // the thread that handles progress reports.
            while (_newIssues.TryDequeue(out issue))
            {
                ConsumeIssue(issue);
            }

            // Every report raises notifications for all the lists, because the collections and
            // running tasks change between reports.
            OnPropertyChanged("RunningTasks");
            OnPropertyChanged("Issues");
            OnPropertyChanged("IssuesFound");
            OnPropertyChanged("PossibleIssues");
            OnPropertyChanged("PossibleIssuesFound");
        }

        private void ConsumeIssue(CustomerIssue issue)
        {
            // In upgrade or fresh scenarios the preflight flags choose the list; otherwise the
            // ordinary known and possible flags do. An issue that matches neither flag is dropped.
            if (IsUpgradeScenario || IsFreshScenario)
            {
                if (issue.IsKnownPreflightIssue)
                    Issues.Add(issue);
                else if (issue.IsPossiblePreflightIssue)
                    PossibleIssues.Add(issue);
            }
            else
            {
                if (issue.IsKnownIssue)
                    Issues.Add(issue);
                else if (issue.IsPossibleIssue)
                    PossibleIssues.Add(issue);
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The handlers are detached and the worker disposed, so a later RunAction starts with
            // a new worker.
            _backgroundWorker.DoWork -= backgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= backgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.Dispose();
            _backgroundWorker = null;

            // Results lead to a new outcome page; a null result comes from a failed import, a
            // caught engine exception or an abort before assignment, and it returns the wizard to
            // the saved page.
            _godViewModel.CurrentPage = _executedSuites != null ? new OutcomeViewModel(_executedSuites, _godViewModel, _context, _previousPage) : _previousPage;
        }

        private void CancelCollect()
        {
            // Runs at most once for each worker thread, and only after DoWork has created that
            // thread.
            if (_killableThread != null && !_aborted)
            {
                _aborted = true;
                _killableThread.Abort();
                // Joining waits for the aborted thread to end before the engines are released.
                _killableThread.Join();
                ClearSuiteEngines();
            }
        }

        private void SkipAllWaitingTests()
        {
            if (_killableThread != null && !_aborted)
            {
                // Each engine made for the current run is told to skip its tests that have not
                // started yet.
                foreach (var engine in _suiteEngines.Values.ToList())
                {
                    engine.SkipAllWaitingTests();
                }
            }
        }

        //read from XML file
        private readonly string _importfileName;
        private IList<IDiagnosticSuiteNode> ImportResults()
        {
            // Stays null when deserialization throws, and the completion handler treats that as no
            // results.
            IList<IDiagnosticSuiteNode> executedSuites = null;

            // deserialize xml to IDiagnosticSuiteNode list
            DiagnosticSerializer serializer = new DiagnosticSerializer();
            _log.DebugFormat("Importing data from {0}", _importfileName);
            try
            {
                executedSuites = serializer.Deserialize(_importfileName);
            }
            catch (Exception e)
            {
                _log.Error("Exception occurred during importing AD results", e);
                // The error is logged and shown to the user, and the exception is not rethrown.
                MessageBox.Show(Resources.LibCode_SO0_21, Resources.LibCode_SO0_20, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return executedSuites;
        }

        /// <summary>
        /// Freeing up memory since we keep <![CDATA[DiagnosticEngine]]> objects in memory
        /// after execution (including executed suites, taks, issues, etc.)
        /// </summary>
        private void ClearSuiteEngines()
        {
            _suiteEngines.Clear();
        }

        private IList<IDiagnosticSuiteNode> RunDiagnostics()
        {
            // A suite whose ShouldExecute is unset (null) counts as selected.
            var selectedSuites = _suites
                .Where(s => s.ShouldExecute == null || s.ShouldExecute.Value)
                .ToList();

            // This is the divisor in ReportProgress; when no suites are selected, no RunSuite call
            // reports progress, so a zero is never divided by.
            _totalTaskCount = selectedSuites.Count();

            EnvironmentCriteria criteria = new EnvironmentCriteria();
            // Every diagnostic node of every selected suite is registered before ordering and
            // before engines are made, because all the engines share this criteria object.
            foreach (TaskSuiteViewModel suite in selectedSuites)
            {
                foreach (IDiagnosticNode diagnosticsNode in suite.Node.DiagnosticNodes)
                {
                    criteria.Register(diagnosticsNode);
                }
            }

            // Suites whose type has a higher order value come first, and engines are added to the
            // dictionary in this order.
            selectedSuites = selectedSuites.OrderByDescending(s => criteria.GetOrderFor(s.Node.DiagnosticSuite.GetType().ToString())).ToList();

            _log.InfoFormat("Running {0} diagnostic suites.", _totalTaskCount);
            
            try
            {
                foreach (TaskSuiteViewModel selectedSuite in selectedSuites)
                {
                    var engine = new DiagnosticEngine(_context, criteria);
                    _suiteEngines.Add(selectedSuite, engine);
                }
                
                // Errors are appended and federation is turned off for the whole parallel run; the
                // context is disposed once every suite has finished.
                SwisSettingsContext localSwisSettingsContext = new SwisSettingsContext();
                localSwisSettingsContext.AppendErrors = true;
                localSwisSettingsContext.FederationEnabled = false;
                using (localSwisSettingsContext)
                {
                    // Blocks until every RunSuite call returns.
                    Parallel.ForEach(_suiteEngines, RunSuite);
                }

            }
            catch ( Exception ex )
            {
                // On failure the engines are dropped and null is returned, so the wizard goes back
                // to the previous page.
                ClearSuiteEngines();
                _log.Error("Exception occurred during running diagnostic suites", ex);
                return null;
            }
            finally
            {
                // Engines are also released after a normal run, because they keep executed suites
                // and issues in memory.
                ClearSuiteEngines();
            }


            _log.InfoFormat("Finished running {0} diagnostic suites.", selectedSuites.Count);
            // Returns the nodes of all suites, including those not selected for execution.
            return _suites.Select(s => s.Node).ToList();
        }

        private void RunSuite(KeyValuePair<TaskSuiteViewModel, DiagnosticEngine> suiteEngine)
        {
            var suite = suiteEngine.Key;
            var engine = suiteEngine.Value;

            _log.InfoFormat("Running diagnostics for diagnostic suite '{0}'.", suite.DisplayNameInDefaultLocale);

            string suiteName = suite.DisplayName;

            // Register we've started execution
            
            lock (_runningTasksLock)
            {
                // AddRunningTask adds a name only once, so two suites with the same display name
                // share one entry.
                AddRunningTask(suiteName);
            }

            ReportProgress();

            // Execute the tasks is this suite
            IList<IDiagnosticNode> enabledTasks = suite.Tasks
                .Where(t => t.ShouldExecute)
                .Select(t => t.Node)
                .ToList();

            // Only the tasks marked for execution are passed to the engine.
            engine.RunDiagnostics(enabledTasks);

            // The suite is counted as finished before its name is removed, so the next report's
            // percentage includes it.
            Interlocked.Increment(ref _currentTaskIndex);

            
            lock (_runningTasksLock)
            {
                RemoveRunningTask(suiteName);
            }

            // Issues are built from the task nodes after the run, and only known or possible ones
            // are queued; the preflight split happens later, in ConsumeIssue.
            foreach (var newIssue in enabledTasks.Select(n => new CustomerIssue(n, suite.Node)).Where(i => i.IsKnownIssue || i.IsPossibleIssue))
            {
                _newIssues.Enqueue(newIssue);
            }

            ReportProgress();
        }

        private void ReportProgress()
        {
            // Example: 2 of 5 suites done gives (2 / 5.0) * 100 = 40; the int cast truncates, so 1
            // of 3 gives 33.
            int percentProgress = (int)((_currentTaskIndex / (double)_totalTaskCount) * 100);

            // Text appears only when more suites are running than the list can show.
            var taskString = SkipCount > 0 
                ? string.Format(Resources.Wizard_Progress_More_Running_Task, SkipCount) 
                : string.Empty;

            _backgroundWorker?.ReportProgress(percentProgress, taskString);
        }
        #endregion
    }
}
