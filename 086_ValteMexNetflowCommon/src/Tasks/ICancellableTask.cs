using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Netflow.Common.Tasks
{
    /// <summary>
    /// Represents a task (<see cref="System.Threading.Tasks.Task"/>) that can be cancelled.
    /// </summary>
    public interface ICancellableTask
    {
        /// <summary>
        /// Returns a <see cref="CancellationTokenSource"/>.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// Returns a <see cref="System.Threading.Tasks.Task"/>.
        /// </summary>
        Task Task { get; }

        /// <summary>
        /// Runs an action using a <see cref="System.Threading.Tasks.Task"/>.
        /// </summary>
        /// <param name="action">The method to run in the <see cref="System.Threading.Tasks.Task"/>. The method must support cancellation 
        /// using a <see cref="CancellationToken"/> that is passed as a parameter.</param>
        /// <param name="longRunning">Whether the task is long-running.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="action"/> is null.</exception>
        void Run(Action<CancellationToken> action, bool longRunning = true);

        /// <summary>
        /// If the action returned by the <see cref="Run"/> method hasn't
        /// been finished, we will try to cancel it and wait for it to be finished.
        /// </summary>
        /// <returns>true, if the cancellation was necessary, otherwise false.</returns>
        bool CancelAndWait();

        /// <summary>
        /// Checks whether the current operation has been cancellable.
        /// </summary>
        /// <returns>True if the <see cref="CancellationTokenSource"/> has been cancelled 
        /// or if the task has completed.</returns>
        bool IsCancellationNecessary();
    }
}
