using System;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// Raised by <see cref="DiagnosticsEngine"/> when a task starts and when it finishes.
    /// </summary>
    public class RunTasksStatusChangedEventArgs : EventArgs
    {
        public RunTasksStatusChangedEventArgs(string description, bool finished, int percentCompleted)
        {
            Description = description;
            Finished = finished;
            PercentCompleted = percentCompleted;
        }

        public string Description { get; }

        public bool Finished { get; }

        public int PercentCompleted { get; }
    }
}
