/*
 * Drives a collection run and its progress page. Run records the collector's current page, makes
 * itself the current page, subscribes to the collector's two engine events and starts a
 * BackgroundWorker. The worker's DoWork runs the collector's StartEngine on a separate background
 * thread and waits for it. Engine events raised on that thread are forwarded through
 * ReportProgress, so that ProgressChanged updates ProgressValue, TaskDetails and StoringDetails
 * through the context captured when the worker started. On completion every handler is removed and
 * the worker is disposed; the page then becomes a new Outcome, or, after a cancel, the archive is
 * deleted and the previous page is restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Diags.Extensions.Common;
using Strings = ValteMex.Diags.Strings;

namespace ValteMex.Diagnostics.ViewModel
{
    internal class Progress : ViewModelBase
    {
        /// <summary>
        /// Collector shared with Outcome, supplying the engine events, StartEngine and the output
        /// FileName.
        /// </summary>
        private readonly DiagnosticsCollector _godViewModel;
        /// <summary>
        /// Set only by CancelCollect; it prevents a second abort and tells RunWorkerCompleted
        /// whether to keep the archive.
        /// </summary>
        private bool _aborted;
        private string _taskDetails;
        private string _storingDetails;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// The engine runs on its own thread so that it can be aborted, while the worker thread
        /// only joins it.
        /// </summary>
        private Thread _killableThread;
        /// <summary>
        /// Descriptions of tasks that have reported a start but no finish, in start order; accessed
        /// under _runningTasksLock.
        /// </summary>
        private readonly List<string> _runningTasks = new List<string>();
        private readonly object _runningTasksLock = new object();
        /// <summary>
        /// Page shown before Run, restored when the run is cancelled.
        /// </summary>
        private ViewModelBase _previousPage;
        private int _progressValue;

        public Progress(DiagnosticsCollector godViewModel)
        {
            _godViewModel = godViewModel;
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(anything =>
                {
                    CancelCollect();
                });
            }
        }

        public string Caption { get { return Strings.Resources.DIAGNCODE_VB1_3; } }

        public string CancelCaption { get { return Strings.Resources.Diagnostics_Cancel_Caption; } }

        public int ProgressValue
        {
            get
            {
                // The displayed value never drops below 2, so a reported 0 or 1 shows as 2; the
                // stored field keeps the raw value.
                return Math.Max(2, _progressValue);
            }
            set
            {
                _progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public void Run()
        {
            // The previous page must be read before CurrentPage is replaced; otherwise a cancel
            // would restore this page itself.
            _previousPage = _godViewModel.CurrentPage;
            _godViewModel.CurrentPage = this;
            this.StartEngine();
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

        public string StoringDetails
        {
            get { return _storingDetails; }
            set
            {
                _storingDetails = value;
                OnPropertyChanged("StoringDetails");
            }
        }

        private void StartEngine()
        {
            // Subscribing before the worker starts ensures no early engine event is missed.
            _godViewModel.EngineRunTasksStatusChanged += godViewModel_Engine_RunTasksStatusChanged;
            _godViewModel.EngineStoringFileStatusChanged += _godViewModel_EngineStoringFileStatusChanged;
            _backgroundWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _backgroundWorker.DoWork += backgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Both threads use the en-US UI culture, so resources looked up during the run resolve
            // in en-US whatever the user's setting is.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            _killableThread = new Thread(_godViewModel.StartEngine);
            _killableThread.CurrentUICulture = new CultureInfo("en-US");
            // A background thread does not keep the process alive if the application exits
            // mid-run.
            _killableThread.IsBackground = true;
            _killableThread.Start();
            // Join keeps DoWork running until the engine finishes or is aborted, so
            // RunWorkerCompleted fires only after that.
            _killableThread.Join();
        }

        private void godViewModel_Engine_RunTasksStatusChanged(object sender, RunTasksStatusChangedEventArgs e)
        {
            // The event args travel as user state, so ProgressChanged can tell the two event kinds
            // apart by type.
            _backgroundWorker.ReportProgress(e.PercentCompleted, e);
        }

        private void _godViewModel_EngineStoringFileStatusChanged(object sender, StoringFileStatusChangedEventArgs e)
        {
            // Storing events carry no percentage, so the last raw value is reported again to leave
            // the bar where it is.
            _backgroundWorker.ReportProgress(_progressValue, e);
        }

        /// <summary>
        /// Only one of the two casts succeeds for a given report, since the user state is either
        /// task args or storing args.
        /// </summary>
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressValue = e.ProgressPercentage;
            var args = e.UserState as RunTasksStatusChangedEventArgs;
            if (args != null)
            {       
                TaskDetails = GetTaskProgressCaption(args);
            }

            var storingArgs = e.UserState as StoringFileStatusChangedEventArgs;
            if (storingArgs != null)
            {   
                StoringDetails = GetStoringProgressCaption(storingArgs.Description);
            }
        }

        private string GetStoringProgressCaption(string file)
        {
            // An empty description yields an empty label, which clears the storing line.
            if (string.IsNullOrEmpty(file))
            {
                return string.Empty;
            }

            return string.Format(Strings.Resources.Diagnostics_Progress_Storing_Label, file);
        }

        /// <summary>
        /// A start adds the name and a finish removes one occurrence of it, so a name started twice
        /// stays listed until it finishes twice. Only the newest five are shown; for example, with
        /// 7 running, the first 2 are skipped and a line reporting 2 more is appended.
        /// </summary>
        private string GetTaskProgressCaption(RunTasksStatusChangedEventArgs args)
        {
            var status = string.Empty;
            if (args != null)
            {
                string taskName = args.Description;
                lock (_runningTasksLock)
                {
                    if (!args.Finished)
                    {
                        _runningTasks.Add(taskName);
                    }
                    else if (args.Finished && _runningTasks.Contains(taskName))
                    {
                        _runningTasks.Remove(taskName);
                    }

                    int numTasksToTruncate = _runningTasks.Count > 5 ? _runningTasks.Count - 5 : 0;
                    List<string> displayTasks = _runningTasks.Skip(numTasksToTruncate).ToList();
                    if (numTasksToTruncate > 0)
                    {
                        displayTasks.Add(string.Format(Strings.Resources.Diagnostics_Progress_More_Running_Task, numTasksToTruncate));
                    }
                    status = displayTasks.Any() ? string.Join(Environment.NewLine, displayTasks) : string.Empty;
                }
            }

            return status;
        }

        private void CancelCollect()
        {
            // Nothing happens if DoWork has not yet created the thread or an abort has already
            // been requested.
            if (_killableThread != null && !_aborted)
            {
                _aborted = true;

                // Abort raises ThreadAbortException in the engine thread, and Join waits for it to
                // unwind; DoWork then returns and RunWorkerCompleted sees _aborted set.
                _killableThread.Abort();
                _killableThread.Join();
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The collector outlives this page, so without unsubscribing it would keep forwarding
            // events to a worker that is about to be set to null.
            _godViewModel.EngineRunTasksStatusChanged -= godViewModel_Engine_RunTasksStatusChanged;
            _godViewModel.EngineStoringFileStatusChanged -= _godViewModel_EngineStoringFileStatusChanged;

            _backgroundWorker.DoWork -= backgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= backgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.Dispose();
            _backgroundWorker = null;

            if (!_aborted)
            {
                // Outcome computes the archive size in GatherInfo before it becomes the current
                // page.
                var outcomeModel = new Outcome(_godViewModel);
                outcomeModel.GatherInfo();
                _godViewModel.CurrentPage = outcomeModel;
            }
            else
            {
                // The partial archive is deleted before the previous page is shown again.
                if (File.Exists(_godViewModel.FileName)) File.Delete(_godViewModel.FileName);
                _godViewModel.CurrentPage = _previousPage;
            }
        }
    }
}
