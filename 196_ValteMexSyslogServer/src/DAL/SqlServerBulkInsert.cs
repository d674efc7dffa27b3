using ValteMex.SyslogServer.BulkInsert;
using ValteMex.SyslogServer.BulkInsert.Utility;
using ValteMex.SyslogServer.SyslogAction;
using System;
using System.Data.SqlClient;

namespace ValteMex.SyslogServer.DAL
{
    /// <summary>
    /// Batching mechanism for non-blocking bulk inserts into the database
    /// </summary>
    public class SqlServerBulkInsert : IPerformAction, IDisposable
    {
        private SqlConnection sqlConnection;
        private SqlBulkCopy sqlBulkCopy;
        private TimedBatcher<SyslogEntity> batcher;
        private int maxMillisecondsBeforeFlush;

        /// <summary>
        /// Initiailze the Sql Bulk Insert Action with provided parameters
        /// </summary>
        /// <param name="actionInfo">
        /// Connection string at index 0, table name at index 1, 
        /// maximum batch size at index 2, maximum wait time in milliseconds at index 3
        /// </param>
        public bool Initialize(string[] actionInfo)
        {
            // Check first for the right number of parameters
            if (actionInfo.Length < 4)
            {
                // Extra elements beyond index 3 are ignored. Non-numeric values at index 2 or 3
                // throw FormatException from Convert.ToInt32. A null value converts to 0 and is
                // then rejected by the range checks.
                throw new ArgumentOutOfRangeException("actionInfo", "Expecting at least 4 elements in this string array");
            }

            string connectionString = actionInfo[0];
            string tableName = actionInfo[1];
            int maxBatchSize = Convert.ToInt32(actionInfo[2]);
            int maxMillisecondsBeforeFlush = Convert.ToInt32(actionInfo[3]);

            return Initialize(connectionString, tableName, maxBatchSize, maxMillisecondsBeforeFlush);
        }

        /// <summary>
        /// Initiailze the Sql Bulk Insert Action with provided parameters
        /// </summary>
        /// <param name="connectionString">Connection string for SQL Server connection</param>
        /// <param name="tableName">
        /// Name of the table where new records will be placed. 
        /// This name must match the automatically mapped entity fields exactly.
        /// </param>
        /// <param name="maxBatchSize">Maximum number of events per batch before forcing a flush</param>
        /// <param name="maxMillisecondsBeforeFlush">Maximum wait time between batches</param>
        private bool Initialize(string connectionString, string tableName, int maxBatchSize, int maxMillisecondsBeforeFlush)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }
            else if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }
            else if (maxBatchSize < 1)
            {
                throw new ArgumentOutOfRangeException("maxBatchSize", "Cannot be less than 1.");
            }
            else if (maxMillisecondsBeforeFlush <= 0)
            {
                throw new ArgumentOutOfRangeException("maxMillisecondsBeforeFlush", "Cannot be less than 1.");
            }
            else
            {
                // The flush interval is stored even when the call later returns false as already
                // initialized. Dispose uses this value for its final wait.
                this.maxMillisecondsBeforeFlush = maxMillisecondsBeforeFlush;
            }

            // A second call returns false without opening another connection. The first
            // connection, bulk copy and batcher stay in use.
            if (this.batcher != null)
            {
                // Already initialized
                return false;
            }

            sqlConnection = new SqlConnection(connectionString);
            sqlConnection.Open();

            // UseInternalTransaction makes each WriteToServer call its own transaction, so a
            // failed batch is rolled back as a whole. TableLock holds a table lock for the
            // duration of the copy.
            sqlBulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.KeepIdentity |
                                                         SqlBulkCopyOptions.TableLock |
                                                         SqlBulkCopyOptions.FireTriggers |
                                                         SqlBulkCopyOptions.UseInternalTransaction, null)
            {
                DestinationTableName = tableName,
                // Force server to wait patiently for bulk inserts (e.g. during surge in messages)
                BulkCopyTimeout = 0
            };

            // Every full or timed batch is handed to BatchAction. That means each flush shares the
            // single open connection and bulk copy created above.
            batcher = new TimedBatcher<SyslogEntity>(maxBatchSize, maxMillisecondsBeforeFlush, 1d, this.BatchAction);

            return true;
        }

        /// <summary>
        /// Add a new syslog message to be inserted into the database table
        /// </summary>
        /// <param name="syslogMessage">The message received by the service</param>
        public void Add(SyslogMessage syslogMessage)
        {
            var entity = new SyslogEntity(syslogMessage);
            // Add throws NullReferenceException if Initialize never succeeded, because batcher is
            // still null.
            this.batcher.Add(entity);
        }

        /// <summary>
        /// Dispose connections gracefully and complete remaining batch before destructing.
        /// </summary>
        public void Dispose()
        {
            if (batcher == null)
            {
                return;
            }

            // Allow 5 times the flush rate for the last batch
            this.batcher.Complete(new TimeSpan(0, 0, 0, 0, (maxMillisecondsBeforeFlush * 5)));
            // The batcher is completed first so the remaining messages are written before the
            // connection they need is closed.
            sqlConnection?.Dispose();
            ((IDisposable)sqlBulkCopy)?.Dispose();
            this.batcher.Dispose();
        }

        /// <summary>
        /// Perform the bulk insert for the current batch of syslog message entities
        /// </summary>
        /// <param name="items">List of entities representing syslog messages</param>
        private void BatchAction(System.Collections.Generic.List<SyslogEntity> items)
        {
            var reader = new GenericDataReader<SyslogEntity>(items);
            try
            {
                this.sqlBulkCopy.WriteToServer(reader);
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception. Whether the failed batch is
                // retried or dropped depends on TimedBatcher.
                throw new Exception("Failed to bulk insert.", ex);
            }
        }
    }
}
