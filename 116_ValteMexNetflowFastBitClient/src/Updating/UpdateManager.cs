/*
 * A single process-wide UpdateManager runs update queries, each through FastBitUpdateData on a
 * fresh connection from a factory supplied at initialization. InitializeUpdateManager must be
 * called first, or Schedule throws. Schedule records the query by Id in a dictionary guarded by a
 * reader-writer lock, then runs it on a task or inline. ExecuteTransaction raises the before,
 * after and error events around the run and removes the Id afterwards, so IsScheduled is true only
 * while a query is pending or running. Dispose only clears event subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client.Updating
{
    /// <summary>
    /// Manages FastBit update queries.
    /// </summary>
    public class UpdateManager
    {
        /// <summary>
        /// Lazy built from a factory delegate is thread-safe by default, so concurrent first reads
        /// of Instance still create one manager.
        /// </summary>
        private static readonly Lazy<UpdateManager> instance = new Lazy<UpdateManager>(() => new UpdateManager());

        /// <summary>
        /// Stays false until InitializeUpdateManager runs; Schedule refuses to run before then.
        /// </summary>
        private bool initialized = false;
        private bool runAsynchronously;
        /// <summary>
        /// Called once per transaction, and each connection it returns is disposed when that
        /// transaction ends.
        /// </summary>
        private Func<IFastBitConnection> createNewConnection;

        private static readonly Log log = new Log();
        /// <summary>
        /// Keyed by query Id and holds a query from Schedule until ExecuteTransaction finishes with
        /// it.
        /// </summary>
        private readonly Dictionary<Guid, FastBitUpdateQuery> executingQueries = new Dictionary<Guid, FastBitUpdateQuery>();
        /// <summary>
        /// Writes happen in Schedule and ExecuteTransaction, reads in IsScheduled, which may come
        /// from several threads in asynchronous mode.
        /// </summary>
        private readonly ReaderWriterLockSlim queriesLock = new ReaderWriterLockSlim();

        private UpdateManager()
        {
        }

        /// <summary>
        /// Intitializes the instance of <see cref="UpdateManager"/>.
        /// </summary>
        /// <param name="createNewConnection">Method that creates new connection.</param>
        /// <param name="runAsynchronously">Indicates whether the updates will be executed asynchronously.</param>
        public void InitializeUpdateManager(Func<IFastBitConnection> createNewConnection, bool runAsynchronously = true)
        {
            // Calling this again replaces the factory and mode for later schedules only.
            this.createNewConnection = createNewConnection;
            this.runAsynchronously = runAsynchronously;
            initialized = true;
        }

        /// <summary>
        /// Gets instance of <see cref="UpdateManager"/>
        /// </summary>
        public static UpdateManager Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Occurs just before the attempt to execute the update query.
        /// </summary>
        public event EventHandler<TransactionExecuteEventArgs> BeforeTransactionExecute;

        /// <summary>
        /// Occurs immediately after the successful execution of the update query.
        /// </summary>
        public event EventHandler<TransactionExecuteEventArgs> AfterTransactionExecute;

        /// <summary>
        /// Occurs if the error appears during the execution of the update query.
        /// </summary>
        public event EventHandler<TransactionErrorEventArgs> TransactionError;

        /// <summary>
        /// Errors from the before event, connection creation, the update or the after event are
        /// caught, logged and raised as TransactionError instead of reaching the caller.
        /// </summary>
        private void ExecuteTransaction(FastBitUpdateQuery query)
        {
            log.DebugFormat("Executing update transaction with ID: {0}", query.Id);
            try
            {
                // Raised before the connection is created, so handlers run even when the
                // connection then fails.
                OnBeforeTransactionExecute(new TransactionExecuteEventArgs { Query = query });

                using (IFastBitConnection connection = createNewConnection())
                {
                    var updateData = new FastBitUpdateData(query, connection);
                    updateData.Execute();
                }

                // Because this is inside the try, an exception from an AfterTransactionExecute
                // handler also raises TransactionError although the update itself ran.
                OnAfterTransactionExecute(new TransactionExecuteEventArgs { Query = query });
                log.InfoFormat("Update transaction with ID: {0} executed successfully.", query.Id);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error executing update transaction with ID: {0}", query.Id), ex);
                OnTransactionError(new TransactionErrorEventArgs { Query = query, Exception = ex });
            }
            finally
            {
                // Runs on success and failure alike, so IsScheduled turns false once the query has
                // ended either way.
                queriesLock.EnterWriteLock();
                try
                {
                    if (executingQueries.ContainsKey(query.Id))
                        executingQueries.Remove(query.Id);
                }
                finally
                {
                    queriesLock.ExitWriteLock();
                }
                log.VerboseFormat("Execute update transaction with ID {0} ended.", query.Id);
            }
        }

        /// <summary>
        /// Schedules the update query for the execution.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        public void Schedule(FastBitUpdateQuery query)
        {
            // IsInitialized logs the error before this throws.
            if (!IsInitialized())
                throw new ApplicationException("Update manager is not initialized, unable to schedule update");

            queriesLock.EnterWriteLock();
            try
            {
                // A duplicate Id is not added a second time, but the query below still runs.
                if (!executingQueries.ContainsKey(query.Id))
                    executingQueries.Add(query.Id, query);
            }
            finally
            {
                queriesLock.ExitWriteLock();
            }

            // Asynchronously, this returns at once and the continuation logs only a faulted task,
            // which the catch in ExecuteTransaction leaves to exceptions from TransactionError
            // handlers or the finally block; synchronously, the query has finished and IsScheduled
            // is false when Schedule returns.
            if (runAsynchronously)
                Task.Factory.StartNew(() => ExecuteTransaction(query))
                    .ContinueWith(ExecuteTransactionTaskFailed, TaskContinuationOptions.OnlyOnFaulted);
            else
                ExecuteTransaction(query);
        }

        /// <summary>
        /// Determines whether the update query is scheduled or in progress.
        /// </summary>
        /// <param name="transactionId">The update query id.</param>
        public bool IsScheduled(Guid transactionId)
        {
            bool executing = false;
            // A read lock lets several callers check at once while blocking Schedule and
            // completion writes.
            queriesLock.EnterReadLock();
            try
            {
                executing = executingQueries.ContainsKey(transactionId);
            }
            finally
            {
                queriesLock.ExitReadLock();
            }
            return executing;
        }

        private bool IsInitialized()
        {
            if (!initialized)
                log.Error("Update manager must be initialized before using");
            return initialized;
        }

        /// <summary>
        /// Runs only when the task faulted, as set by OnlyOnFaulted in Schedule.
        /// </summary>
        private void ExecuteTransactionTaskFailed(Task executeTransactionTask)
        {
            AggregateException aggregatedException = executeTransactionTask.Exception;
            log.Error("Update transacation task failed.", aggregatedException);
        }

        /// <summary>
        /// Handlers run on the thread executing the transaction, which is a thread-pool task in
        /// asynchronous mode.
        /// </summary>
        protected virtual void OnBeforeTransactionExecute(TransactionExecuteEventArgs args)
        {
            if (BeforeTransactionExecute != null)
                BeforeTransactionExecute(this, args);
        }

        protected virtual void OnAfterTransactionExecute(TransactionExecuteEventArgs args)
        {
            if (AfterTransactionExecute != null)
                AfterTransactionExecute(this, args);
        }

        protected virtual void OnTransactionError(TransactionErrorEventArgs args)
        {
            if (TransactionError != null)
                TransactionError(this, args);
        }

        /// <summary>
        /// Removes all event subscribers.
        /// </summary>
        public void Dispose()
        {
            // Tasks already started still run, just without raising events, and the initialized
            // state is kept, so Schedule keeps working.
            BeforeTransactionExecute = null;
            AfterTransactionExecute = null;
            TransactionError = null;
        }

        public static void DisposeInstanceIfExists()
        {
            // Reading Instance creates the manager if it does not exist yet.
            if (Instance != null)
            {
                log.Info("Update manager instance exists, disposing.");
                Instance.Dispose();
            }
            else
                log.Info("Update manager instance doesn't exists, dispose skipped.");
        }
    }
}
