using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    /// <summary>
    /// View model for one suite: wraps its tasks, keeps the tri-state selection and the active
    /// count in sync, and runs selected tasks through one engine at a time.
    /// </summary>
    internal class TaskSuiteViewModel : ViewModelBase
    {
        private bool? _shouldExecute;
        private readonly TaskSuiteModel _suite;
        /// <summary>
        /// Shared by every suite, so all suites together run at most Environment.ProcessorCount
        /// engine loops at once; on 8 cores a ninth suite waits in the queue.
        /// </summary>
        private static readonly TaskFactory Factory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(Environment.ProcessorCount));
        private int _activeTasksCount;
        /// <summary>
        /// Non-null only while an engine loop is running; runs started meanwhile are handed to this
        /// engine instead of creating a second one.
        /// </summary>
        private DiagnosticEngine _engine;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskSuiteViewModel" /> class.
        /// </summary>
        /// <param name="suite">The suite.</param>
        public TaskSuiteViewModel(TaskSuiteModel suite)
        {
            _suite = suite;
            // Tasks must be built before ComputeShouldExecuteFromTasks, which counts them and sets
            // the active count used by Caption.
            Tasks = _suite.Tasks.Select(t => new TaskViewModel(t, this)).ToList();
            _shouldExecute = ComputeShouldExecuteFromTasks();

            foreach (TaskViewModel task in Tasks)
            {
                task.PropertyChanged += Task_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets the tasks.
        /// </summary>
        /// <value>The tasks.</value>
        public IList<TaskViewModel> Tasks { get; private set; }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get
            {
                // With suite name "Net", 2 of 5 tasks selected gives "Net (2/5)".
                return string.Format("{0} ({1}/{2})", _suite.Name, _activeTasksCount, Tasks.Count);
            }
        }

        /// <summary>
        /// Gets the count of selected tasks.
        /// </summary>
        /// <value>The count of selected tasks.</value>
        public int ActiveTasksCount
        {
            get
            {
                return _activeTasksCount;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [should execute].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should execute]; otherwise, <c>false</c>.
        /// </value>
        public bool? ShouldExecute
        {
            get
            {
                return _shouldExecute;
            }

            set
            {
                // A null value (mixed state from a three-state check box) is treated as false, so
                // clicking an indeterminate box clears the selection.
                bool check = value.GetValueOrDefault(false);
                // && binds tighter than ||, so tasks not enabled by default are always picked when
                // clearing, even if already cleared, while checking never touches them.
                Tasks.Where(t => t.ShouldExecute != check && t.Node.EnabledByDefault || !check && !t.Node.EnabledByDefault)
                    .ToList()
                    .ForEach(t => t.ShouldExecute = check);
                // Stored without a change notification, so after checking a suite whose tasks are
                // not all enabled by default the field says true while the tasks give a mixed
                // state.
                _shouldExecute = check;
            }
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>
        /// The node.
        /// </value>
        public IDiagnosticSuiteNode Node
        {
            get
            {
                return _suite.Node;
            }
        }

        /// <summary>
        /// Gets the DisplayNameInDefaultLocale of a tasksuite cannot be translated.
        /// </summary>
        /// <value>The DisplayName.</value>
        public string DisplayNameInDefaultLocale
        {
            get { return Node.DisplayNameInDefaultLocale; }
        }

        /// <summary>
        /// Gets the DisplayName of a tasksuite.
        /// </summary>
        /// <value>The DisplayName.</value>
        public string DisplayName
        {
            get { return Node.DisplayName; }
        }

        /// <summary>
        /// Gets the status of a tasksuite - aka computed status.
        /// </summary>
        /// <value>The status.</value>
        public DiagnosticStatus Status
        {
            get
            {
                return Node.GetComputedStatus();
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
                // A new command object is built on every get; the binding keeps whichever instance
                // it read.
                return new RelayCommand((parametr) =>
                {
                    var environmentCriteria = new EnvironmentCriteria();
                    // Only idle tasks are registered, so tasks already running or skipping do not
                    // add criteria for this run.
                    foreach (var task in GetNonPendingTasks())
                    {
                        environmentCriteria.Register(task.Node);
                    }

                    // The command parameter is expected to be an ISuiteExecutionContext; any other
                    // value reaches the engine as null.
                    RunSuite(parametr as ISuiteExecutionContext, environmentCriteria);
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
                return new RelayCommand(SkipSuite);
            }
        }

        public string ProgressDescription
        {
            get
            {
                if (IsAnyTaskSkipping())
                {
                    return Resources.Test_SkippingMessage;
                }

                var runningTasksCount = GetCountOfRunningTasks();
                // Zero running tasks gives an empty string, so no progress text is shown.
                if (runningTasksCount > 1)
                {
                    return Resources.Test_RunningTestsMessage;
                }
                else if (runningTasksCount == 1)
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
                if (IsAnyTaskSkipping())
                {
                    return true;
                }

                if (IsAnyTaskRunning())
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
                // A suite with any running or skipping task cannot start another run from its own
                // command.
                if (IsOperationPending)
                {
                    return false;
                }

                return Tasks.Any(t => t.CanRun);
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
                if (IsAnyTaskRunning())
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the status of a tasksuite.
        /// </summary>
        /// <value>The status of a tasksuite.</value>
        public TaskStatus TaskStatus
        {
            get
            {
                // Running or skipping tasks override the computed result, so a partly finished
                // suite shows as running.
                if (IsOperationPending)
                {
                    return TaskStatus.Running;
                }

                switch (Status)
                {
                    case DiagnosticStatus.Failure:
                        return TaskStatus.Failure;
                    case DiagnosticStatus.Success:
                        return TaskStatus.Success;
                    case DiagnosticStatus.Warning:
                        return TaskStatus.Warning;
                    default:
                        return TaskStatus.None;
                }
            }
        }

        /// <summary>
        /// Gets the skip test caption.
        /// </summary>
        /// <value>The skip test caption.</value>
        public static string SkipTestCaption
        {
            get
            {
                return Resources.Test_SkipCaption;
            }
        }

        /// <summary>
        /// Gets the run test caption.
        /// </summary>
        /// <value>The run test caption.</value>
        public static string RunTestCaption
        {
            get
            {
                return Resources.Test_RunTestCaption;
            }
        }

        /// <summary>
        /// Gets the run tests caption.
        /// </summary>
        /// <value>The run tests caption.</value>
        public static string RunTestsCaption
        {
            get
            {
                return Resources.Test_RunTestsCaption;
            }
        }

        /// <summary>
        /// Computes the should execute.
        /// </summary>
        public void ComputeShouldExecute()
        {
            bool? computed = ComputeShouldExecuteFromTasks();

            // Notifies only on a real change, so repeated task toggles do not flood the binding.
            if (computed != _shouldExecute)
            {
                _shouldExecute = computed;
                OnPropertyChanged("ShouldExecute");
            }
        }

        /// <summary>
        /// Refreshes the status.
        /// </summary>
        public void RefreshStatus()
        {
            // Raised from task events that may arrive on engine threads; WPF marshals scalar
            // property change notifications to the UI thread.
            OnPropertyChanged("Status");
            OnPropertyChanged("TaskStatus");
            OnPropertyChanged("Node");
            OnPropertyChanged("ProgressDescription");
            OnPropertyChanged("IsOperationPending");
            OnPropertyChanged("IsSkipAllowed");
            OnPropertyChanged("CanRun");
        }

        /// <summary>
        /// Runs the task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="context">The context.</param>
        public void RunTask(TaskViewModel task, ISuiteExecutionContext context)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            TaskViewModel[] tasks = new TaskViewModel[] { task };
            // A single-task run uses an untracked criteria object instead of registering the task.
            RunSuiteTasks(tasks, context, new EnvironmentCriteriaNotTracked());
        }

        /// <summary>
        /// Skips the task.
        /// </summary>
        /// <param name="task">The task.</param>
        public void SkipTask(TaskViewModel task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // With no engine, nothing is running, so there is nothing to skip and the call returns
            // silently.
            if (_engine != null)
            {
                _engine.SkipTest(task.Node);
            }
        }

        /// <summary>
        /// Runs the suite, executing all of its tasks in parallel (some may execute earlier than others).
        /// </summary>
        public void RunSuite(ISuiteExecutionContext context, IEnvironmentCriteria environmentCriteria)
        {
            // Runs only idle tasks that are selected; tasks still running or skipping from an
            // earlier run are left alone.
            var tasks = GetNonPendingTasks().Where(x => x.ShouldExecute).ToList();
            RunSuiteTasks(tasks, context, environmentCriteria);
        }

        /// <summary>
        /// Skips the suite, producing no results.
        /// </summary>
        public void SkipSuite()
        {
            if (_engine != null)
            {
                // Engine first, then view state: waiting tests are dropped, and tasks still in
                // Running show Skipping until their node reports a status.
                _engine.SkipAllWaitingTests();

                Tasks.ToList().ForEach(t => t.SetAsSkippingIfRunningState());

                RefreshStatus();                                                    
            }
        }

        /// <summary>
        /// Resets the status of running tests.
        /// </summary>
        public void ResetStatus()
        {
            foreach(var task in Tasks)
            {
                task.ResetStatus();
            }
        }

        /// <summary>
        /// Computes the should execute from tasks.
        /// </summary>
        /// <returns></returns>
        protected bool? ComputeShouldExecuteFromTasks()
        {
            var countBefore = _activeTasksCount;
            // Count is stored once so the comparison, the notifications and the tri-state result
            // below all use the same snapshot.
            _activeTasksCount = Tasks.Count(t => t.ShouldExecute); // Important to evaluate LINQ query immediately and store results
            if (countBefore != _activeTasksCount)
            {
                OnPropertyChanged("ActiveTasksCount");
                OnPropertyChanged("Caption");
            }

            // Returns false for no selected tasks, null for some, true for all; an empty suite
            // gives false.
            if (_activeTasksCount == 0)
            {
                return false;
            }

            if (_activeTasksCount != Tasks.Count)
            {
                return null;
            }

            return true;
        }


        /// <summary>
        /// Event fires when any of the task has changed and updates suite's status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Task_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only pending-state changes bubble up; other task properties reach the suite through
            // RefreshStatus.
            if (e.PropertyName == "IsOperationPending")
            {
                OnPropertyChanged("IsOperationPending");
                OnPropertyChanged("CanRun");
            }
        }

        /// <summary>
        /// Runs all suite taks and checks for other running tests.
        /// </summary>
        /// <param name="tasks">The tasks.</param>
        /// <param name="context">The context.</param>
        /// <param name="environmentCriteria">The environment criteria.</param>
        private void RunSuiteTasks(ICollection<TaskViewModel> tasks, ISuiteExecutionContext context, IEnvironmentCriteria environmentCriteria)
        {
            // An empty selection returns before any engine is created or any task is marked
            // running.
            if (!tasks.Any())
            {
                return;
            }

            // Lazy query: SetAsRunning runs only when the engine enumerates nodes, and again on
            // each further enumeration.
            var nodes = tasks
                .Select(t =>
                {
                    t.SetAsRunning();
                    return t.Node;
                });

            // An engine is already running, so the new nodes are added to it rather than starting
            // a second loop.
            if (_engine != null)
            {
                _engine.RunDiagnostics(nodes);
                return;
            }

            // Set before StartNew so calls arriving while the loop starts are routed to this
            // engine; this field is not locked, so two callers on different threads could each
            // create one.
            _engine = new DiagnosticEngine(nodes, context, environmentCriteria);
            Factory.StartNew(ExecuteAsync);
        }

        /// <summary>
        /// Executes diagnostic engine task.
        /// </summary>
        private void ExecuteAsync()
        {
            _engine.RunDiagnostics();
            // Cleared after the loop ends so the next run creates a fresh engine; if
            // RunDiagnostics throws, the field stays set and the exception stays on the unobserved
            // task.
            _engine = null;
        }

        /// <summary>
        /// Get list of tasks without pending status.
        /// </summary>
        /// <returns>List of non pending tasks.</returns>
        private IList<TaskViewModel> GetNonPendingTasks()
        {
            return Tasks.Where(t => !t.IsOperationPending).ToList();
        }

        /// <summary>
        /// Check if any task is currently running.
        /// </summary>
        /// <returns>True if any task from suite is in running state.</returns>
        private bool IsAnyTaskRunning()
        {
            return Tasks.Any(t => t.TaskStatus == TaskStatus.Running);
        }

        /// <summary>
        /// Gets the count of running tasks.
        /// </summary>
        /// <returns>The count of running tasks.</returns>
        private int GetCountOfRunningTasks()
        {
            return Tasks.Count(t => t.TaskStatus == TaskStatus.Running);
        }

        /// <summary>
        /// Check if any task is currently being skipped.
        /// </summary>
        /// <returns>True if any task from suite is in skip state.</returns>
        private bool IsAnyTaskSkipping()
        {
            return Tasks.Any(t => t.TaskStatus == TaskStatus.Skipping);
        }

        /// <summary>
        /// LimitedConcurrencyLevelTaskScheduler that restricts concurrent task processing to a specified maximum level.
        /// </summary>
        private class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
        {
            /// <summary>Whether the current thread is processing work items.</summary>
            [ThreadStatic]
            private static bool _currentThreadIsProcessingItems;
            
            /// <summary>Maximum degree of parallelism.</summary>
            private readonly int _maxDegreeOfParallelism;

            /// <summary>The list of tasks to be executed.</summary>
            private readonly LinkedList<Task> _tasks = new LinkedList<Task>(); // protected by lock(_tasks)

            /// <summary>Number of delegates currently queued or running.</summary>
            private int _delegatesQueuedOrRunning;


            /// <summary>Initializes an instance of the LimitedConcurrencyLevelTaskScheduler class with the specified degree of parallelism.</summary>
            /// <param name="maxDegreeOfParallelism">The maximum degree of parallelism provided by this scheduler.</param>
            public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
            {
                // A zero or negative limit could never run anything, so it is rejected.
                if (maxDegreeOfParallelism < 1)
                {
                    throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
                }

                _maxDegreeOfParallelism = maxDegreeOfParallelism;
            }

            /// <summary>Queues a task to the scheduler.</summary>
            /// <param name="task">The task to be queued.</param>
            protected sealed override void QueueTask(Task task)
            {
                lock (_tasks)
                {
                    _tasks.AddLast(task);
                    // Start a new worker only below the limit; otherwise an existing worker will
                    // drain this task, because workers loop until the queue is empty.
                    if (_delegatesQueuedOrRunning < _maxDegreeOfParallelism) // making sure we do not exceed maximum number of parallel threads
                    {
                        ++_delegatesQueuedOrRunning;
                        NotifyThreadPoolOfPendingWork();
                    }
                }
            }

            /// <summary>
            /// Informs the ThreadPool that there's work to be executed for this scheduler.
            /// </summary>
            private void NotifyThreadPoolOfPendingWork()
            {
                // Each worker drains the shared queue, so one worker can run many tasks in turn
                // before it exits.
                ThreadPool.UnsafeQueueUserWorkItem(_ => // UnsafeQueueUserWorkItem because it doesn't need execution context propagation - TaskScheduler has already done that work (on Task), no need to do it again.
                {
                    _currentThreadIsProcessingItems = true;
                    try
                    {
                        while (true)
                        {
                            Task item;
                            lock (_tasks)
                            {
                                // When there are no more items to be processed,
                                // note that we're done processing, and get out.
                                if (_tasks.Count == 0)
                                {
                                    // Decrement happens under the same lock as the empty check, so
                                    // a task queued right after is either seen here or starts a
                                    // new worker.
                                    --_delegatesQueuedOrRunning;
                                    break;
                                }

                                // Get the next item from the queue
                                item = _tasks.First.Value;
                                _tasks.RemoveFirst();
                            }

                            // Execute the task we pulled out (doesn't care if something else executes this task at the same time and will just ignore it then).
                            TryExecuteTask(item);
                        }
                    }
                    finally
                    {
                        _currentThreadIsProcessingItems = false;
                    }
                }, null);
            }

            /// <summary>Attempts to execute the specified task on the current thread.</summary>
            /// <param name="task">The task to be executed.</param>
            /// <param name="taskWasPreviouslyQueued">Whether the task was previously queued.</param>
            /// <returns>Whether the task could be executed on the current thread.</returns>
            protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                // If this thread isn't already processing a task, we don't support inlining since we don't want tasks to accidentally end up being executed super-duper late/never (which could be the case if this thread is spending it's time executing tons of tasks)
                if (!_currentThreadIsProcessingItems)
                {
                    return false;
                }

                // If the task was previously queued, remove it from the queue
                if (taskWasPreviouslyQueued)
                {
                    // A dequeue miss means another worker already took it; TryExecuteTask then
                    // returns false for a task that has already run.
                    TryDequeue(task);
                }

                // Try to run the task.
                return TryExecuteTask(task);
            }

            /// <summary>Tries to dequeue a Task that was previously queued to this scheduler.</summary>
            /// <param name="task">The Task to be dequeued.</param>
            /// <returns>Whether the Task could be found and removed from the queue.</returns>
            protected sealed override bool TryDequeue(Task task)
            {
                lock (_tasks)
                {
                    return _tasks.Remove(task);
                }
            }

            /// <summary>Gets the maximum concurrency level this scheduler is able to support.</summary>
            public sealed override int MaximumConcurrencyLevel
            {
                get { return _maxDegreeOfParallelism; }
            }

            /// <summary>Gets an enumerable of the tasks currently scheduled on this scheduler.</summary>
            /// <returns>An enumerable of the tasks currently scheduled.</returns>
            protected sealed override IEnumerable<Task> GetScheduledTasks()
            {
                bool lockTaken = false;
                try
                {
                    // Non-blocking lock attempt, since this is used by debuggers which must not
                    // deadlock on a held lock; NotSupportedException tells them the list is
                    // unavailable.
                    Monitor.TryEnter(_tasks, ref lockTaken);
                    if (lockTaken)
                    {
                        return _tasks.ToArray();
                    }

                    throw new NotSupportedException();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(_tasks);
                    }
                }
            }
        }
    }
}
