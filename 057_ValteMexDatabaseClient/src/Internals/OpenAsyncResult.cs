/*
 * Holds a task that opens a connection and exposes it through the IConnectionOpen interface:
 * GetConnection gives the connection once the task has finished, and Complete forces an unfinished
 * task to run on the calling thread.
 */
using System;
using System.Data;
using System.Threading.Tasks;

namespace ValteMex.Database.Client.Internals
{
    internal sealed class OpenAsyncResult<TDbConnection> : IConnectionOpen<TDbConnection>
        where TDbConnection : class, IDbConnection
    {
        private Task<IConnection<TDbConnection>> OpenTask { get; }

        Task IConnectionOpen<TDbConnection>.OpenTask
        {
            get { return OpenTask; }
        }

        public OpenAsyncResult(Task<IConnection<TDbConnection>> openTask)
        {
            OpenTask = openTask ?? throw new ArgumentNullException("openTask");
        }

        IConnection<TDbConnection> IConnectionOpen<TDbConnection>.GetConnection()
        {
            // Requires a finished task, e.g. a running one throws with "await OpenTask(Running)";
            // Result then rethrows a fault wrapped in an AggregateException.
            if (!OpenTask.IsCompleted)
            {
                throw new InvalidOperationException(string.Format("await {0}({1:F})", "OpenTask", OpenTask.Status));
            }

            return OpenTask.Result;
        }

        void IConnectionOpen<TDbConnection>.Complete()
        {
            if (!OpenTask.IsCompleted)
            {
                // RunSynchronously only accepts a task that has not been started, so Complete
                // works only for a task created but not yet scheduled.
                using (OpenTask)
                {
                    OpenTask.RunSynchronously();
                }
            }
        }
    }
}
