using Microsoft.Practices.TransientFaultHandling;
using ValteMex.Logging;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    /// <summary>
    /// Decides what the Transient Fault Handling retry policy repeats. Any exception other than
    /// SqlException is never retried.
    /// </summary>
    class TransientSqlExceptionDetectionStrategy : ITransientErrorDetectionStrategy
    {
        private static readonly Log Log = new Log();

        private static readonly int[] RetryableErrorNumbers = new[]
        {
            -1,                 // Connection-level error.
            -2,                 // Query timeout.
            1204,               // Lock issue.
            1205,               // Locked holding a resource that other queries need; you were the deadlock victim.
        };
        private static readonly int[] RetryableErrorClasses = new[]
        {
            // Class >= 20 will frequently cause the database connection to be closed,
            // meaning that they need to be handled externally to the SqlClient class.
            // For classes >= 20, messages do not contain a list of error messages,
            // as these are handled by the client's ConnectionClosed event-handling procedure.
            13, // Transaction deadlock errors.
            17, // Insufficient resources, e.g. out of memory.
            18, // Nonfatal internal errors from the Database Engine.
            19, // Some nonconfigurable limit has been exceeded.
            20, // Connection can no longer continue operating.
            21, // Serious Database Engine error affecting all tasks in the database.
            22, // Table or index damaged.
            24, // Hardware-related errors involving media failure.
        };

        public bool IsTransient(Exception ex)
        {
            var sqlException = ex as SqlException;
            if (sqlException == null)
            {
                Log.Error("Encountered non-transient exception. Aborting.", ex);
                return false;
            }

            // An error qualifies by either its number or its severity class. Class 16 (errors the
            // user must correct, such as constraint or syntax errors) is not listed, so those fail at once.
            bool isTransient = RetryableErrorNumbers.Contains(sqlException.Number)
                               || RetryableErrorClasses.Contains(sqlException.Class);

            if (isTransient)
            {
                // Logged at warning level because the retry policy may still succeed;
                // non-transient errors are logged as errors.
                Log.Warn($"Encountered transient SQL exception. Number: {sqlException.Number}, Class: {sqlException.Class}. Retrying.", sqlException);
            }
            else
            {
                Log.Error($"Encountered non-transient SQL exception. Number: {sqlException.Number}, Class: {sqlException.Class}. Aborting.", sqlException);
            }

            return isTransient;
        }
    }
}
