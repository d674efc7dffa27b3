using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common.Tasks
{
    /// <summary>
    /// Holds one background task with its own cancellation source; a new Run replaces both.
    /// </summary>
    public class CancellableTask : ICancellableTask
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// A finished task stands in before the first Run, so Task is never null and no
        /// cancellation is needed.
        /// </summary>
        private static readonly Task CompletedTask = Task.FromResult(1);

        public CancellationTokenSource CancellationTokenSource { get; private set; } = new CancellationTokenSource();
        public Task Task { get; private set; } = CompletedTask;

        public CancellableTask() { }

        public CancellableTask(Task task)
        {
            Task = task;
        }

        public void Run(Action<CancellationToken> action, bool longRunning = true)
        {
            // Any earlier source is replaced without being cancelled, so cancel the previous run
            // before calling Run again.
            CancellationTokenSource = new CancellationTokenSource();

            // DenyChildAttach stops child tasks created inside the action from delaying
            // completion.
            TaskCreationOptions options = TaskCreationOptions.DenyChildAttach;
            options |= longRunning ? TaskCreationOptions.LongRunning : TaskCreationOptions.None;

            Task = Task.Factory.StartNew(o =>
            {
                action(CancellationTokenSource.Token);
                // Turns a run that stopped on cancellation into a Canceled task instead of a
                // normal completion.
                CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }, null, CancellationTokenSource.Token, options, TaskScheduler.Default);
        }

        /// <summary>
        /// Cancels the task if it was necessary and waits for it to complete.
        /// </summary>
        /// <returns>true when task was cancelled</returns>
        public bool CancelAndWait()
        {
            // Cancel is still signalled here so a task that has not yet observed the token also
            // stops.
            if (!IsCancellationNecessary())
            {
                Log.DebugFormat("Cancellation previously triggered task (TaskID {0}, status {1}) was not necessary.", Task.Id, Task.Status);
                CancellationTokenSource?.Cancel();
                return false;
            }
            
            Log.DebugFormat("Cancelling previously triggered task (TaskID {0}, status {1}).", Task.Id, Task.Status);
            CancellationTokenSource.Cancel();
            try
            {
                // Blocks until the action returns; an action that ignores its token keeps this
                // waiting.
                Task.Wait();
            }
            catch
            {
                // task should re-throw the same exception for next .Wait() or .Result call, we are not calling
                // those, so no exception handling is necessary here
            }
            return true;
        }

        /// <summary>
        /// Cancellation is necessary if there is an existing cancellation token source and the
        /// current task is not completed.
        /// </summary>
        public bool IsCancellationNecessary()
        {
            return CancellationTokenSource != null && !Task.IsCompleted;
        }
    }
}
