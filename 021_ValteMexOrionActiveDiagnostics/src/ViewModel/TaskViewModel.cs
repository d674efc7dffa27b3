using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System.Windows.Input;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    /// <summary>
    /// View model for one test; its status follows the node's StatusUpdated events, and changes to
    /// selection or status are pushed to the owning suite.
    /// </summary>
    internal class TaskViewModel : ViewModelBase
    {
        private readonly TaskModel _task;
        private readonly TaskSuiteViewModel _suite;
        private TaskStatus _taskStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskViewModel" /> class.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="suite">The suite.</param>
        public TaskViewModel(TaskModel task, TaskSuiteViewModel suite)
        {
            _task = task;
            _suite = suite;
            // Initial state comes from the model status, so a previously finished test shows its
            // result, never Running or Skipping.
            _taskStatus = GetStatusFromTask(task.Status);
            // The handler keeps this view model alive as long as the node; it is never removed.
            task.Node.StatusUpdated += Node_StatusUpdated;
            // Construction overwrites any saved selection with the node's default, so every new
            // view model starts at the default.
            task.ShouldExecute = task.Node.EnabledByDefault;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [should execute].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should execute]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldExecute
        {
            get
            {
                return _task.ShouldExecute;
            }

            set
            {
                _task.ShouldExecute = value;
                OnPropertyChanged("ShouldExecute");
                // Suite recount must follow the model write, or the suite would count the old
                // value.
                _suite.ComputeShouldExecute();
            }
        }

        public TaskStatus TaskStatus
        {
            get
            {
                return _taskStatus;
            }

            set
            {
                // Skips notifications when unchanged, so repeated engine events do not refresh the
                // bindings.
                if (_taskStatus != value)
                {
                    this._taskStatus = value;
                    OnPropertyChanged("TaskStatus");
                    OnPropertyChanged("ProgressDescription");
                    OnPropertyChanged("IsOperationPending");
                    OnPropertyChanged("IsSkipAllowed");
                    OnPropertyChanged("CanRun");
                }
            }

        }

        /// <summary>
        /// Gets the run command.
        /// </summary>
        /// <value>
        /// The run command.
        /// </value>
        public ICommand RunCommand
        {
            get
            {
                return new RelayCommand((parametr) =>
                {
                    RunTask(parametr as ISuiteExecutionContext);
                });
            }
        }

        /// <summary>
        /// Gets the skip command.
        /// </summary>
        /// <value>
        /// The skip command.
        /// </value>
        public ICommand SkipCommand
        {
            get
            {
                return new RelayCommand(delegate(object anything)
                {
                    SkipTask();
                });
            }
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public int Priority
        {
            get { return _task.Priority; }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public DiagnosticStatus Status
        {
            get { return _task.Status; }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get { return _task.DisplayName; }
        }

        /// <summary>
        /// Gets the DisplayName.
        /// </summary>
        /// <value>The DisplayName.</value>
        public string DisplayName
        {
            get { return _task.DisplayName; }
        }

        /// <summary>
        /// Gets the api node.
        /// </summary>
        /// <value>The api node.</value>
        public IDiagnosticNode Node
        {
            get { return _task.Node; }
        }

        /// <summary>
        /// Gets the progress description.
        /// </summary>
        /// <value>The progress description.</value>
        public string ProgressDescription
        {
            get
            {
                if (TaskStatus == TaskStatus.Skipping)
                {
                    return Resources.Test_SkippingMessage;
                }

                if (TaskStatus == TaskStatus.Running)
                {
                    return Resources.Test_RunningTestMessage;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the is operation pending.
        /// </summary>
        /// <value>The is operation pending.</value>
        public bool IsOperationPending
        {
            get
            {
                if (TaskStatus == TaskStatus.Skipping ||
                    TaskStatus == TaskStatus.Running)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the can run.
        /// </summary>
        /// <value>The can run.</value>
        public bool CanRun
        {
            get
            {
                // A node without a diagnostic method can never be run, even when idle.
                return !IsOperationPending && Node.DiagnosticMethod != null;
            }
        }

        /// <summary>
        /// Gets the is skip allowed.
        /// </summary>
        /// <value>The is skip allowed.</value>
        public bool IsSkipAllowed
        {
            get
            {
                if (TaskStatus == TaskStatus.Running)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sets as skipping.
        /// </summary>
        public void SetAsSkippingIfRunningState()
        {
            if (TaskStatus == TaskStatus.Running)
            {
                TaskStatus = TaskStatus.Skipping;
            }
        }

        /// <summary>
        /// Set status to indicate task is running.
        /// </summary>
        public void SetAsRunning()
        {
            // Model status is reset before marking Running, so a stale result cannot overwrite
            // Running via a later status event.
            _task.ResetStatus();
            TaskStatus = TaskStatus.Running;
            // The suite is refreshed for every task as the engine enumerates, so the suite view
            // goes to Running at once.
            _suite.RefreshStatus();
        }

        /// <summary>
        /// Resets the status.
        /// </summary>
        public void ResetStatus()
        {
            _task.ResetStatus();
        }

        /// <summary>
        /// Maps a model status to view model status.
        /// </summary>
        /// <param name="taskStatus">The task status.</param>
        /// <returns>View model status.</returns>
        private static TaskStatus GetStatusFromTask(DiagnosticStatus taskStatus)
        {
            TaskStatus result = TaskStatus.None;
            switch (taskStatus)
            {
                case DiagnosticStatus.Failure:
                    result = TaskStatus.Failure;
                    break;
                case DiagnosticStatus.Warning:
                    result = TaskStatus.Warning;
                    break;
                case DiagnosticStatus.Success:
                    result = TaskStatus.Success;
                    break;
                default:
                    result = TaskStatus.None;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Executes test (task run).
        /// </summary>
        /// <param name="context">The context.</param>
        private void RunTask(ISuiteExecutionContext context)
        {
            _suite.RunTask(this, context);
        }

        /// <summary>
        /// Skips the task.
        /// </summary>
        private void SkipTask()
        {
            try
            {
                _suite.SkipTask(this);
                // Shown as None right after a successful skip request, before the engine reports
                // anything.
                TaskStatus = TaskStatus.None;
            }
            catch (SkipFailedException)
            {
                // A failed skip leaves the task marked Skipping so the user sees the skip is still
                // in progress; the suite is refreshed since the setter notifies only this task.
                TaskStatus = TaskStatus.Skipping;
                _suite.RefreshStatus();
            }
        }

        /// <summary>
        /// Event fires when nodeStatus changed and updates view model Status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="diagnosticNodeEventArgs">The <see cref="DiagnosticNodeEventArgs" /> instance containing the event data.</param>
        private void Node_StatusUpdated(object sender, DiagnosticNodeEventArgs diagnosticNodeEventArgs)
        {
            // Any status other than Success, Warning or Failure clears a Running or Skipping state
            // to None.
            if (Status == DiagnosticStatus.Success)
            {
                TaskStatus = TaskStatus.Success;
            }
            else if (Status == DiagnosticStatus.Warning)
            {
                TaskStatus = TaskStatus.Warning;
            }
            else if (Status == DiagnosticStatus.Failure)
            {
                TaskStatus = TaskStatus.Failure;
            }
            else
            {
                TaskStatus = TaskStatus.None;
            }
            
            OnPropertyChanged("Status");
            OnPropertyChanged("Node");
            OnPropertyChanged("CanRun");

            // May be raised on an engine worker thread, so the suite refresh runs there too.
            _suite.RefreshStatus();
        }
    }
}
