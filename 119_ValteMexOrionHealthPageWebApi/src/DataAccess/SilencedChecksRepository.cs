/*
 * Stores silenced checks in SQL, each identified by a class name and method name pair. Silence
 * inserts a row only when that pair is absent, Unsilence deletes matching rows, and List reads
 * every pair back as a test. Each method logs, opens its own command through SqlHelper, and after
 * logging an exception rethrows it, so callers such as the controller turn it into an error
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    public class SilencedChecksRepository : ISilencedChecksRepository
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// No filter and no ORDER BY, so rows come back in whatever order the server returns them.
        /// </summary>
        private const string ListSql = "SELECT ClassName, MethodName FROM ActiveDiagnosticsSilencedChecks";

        /// <summary>
        /// The existence check makes silencing repeatable: silencing the same test twice leaves one
        /// row. DateEntered comes from the database server's clock.
        /// </summary>
        private const string InsertSql = @"IF NOT EXISTS (SELECT * FROM ActiveDiagnosticsSilencedChecks 
WHERE MethodName = @MethodName AND ClassName = @ClassName)
BEGIN   
    INSERT INTO ActiveDiagnosticsSilencedChecks (MethodName, ClassName, DateEntered)
    VALUES (@MethodName, @ClassName, GETDATE())
END";

        /// <summary>
        /// Deleting a pair that is not stored affects zero rows and raises no error.
        /// </summary>
        private const string DeleteSql = "DELETE FROM ActiveDiagnosticsSilencedChecks WHERE MethodName = @MethodName AND ClassName = @ClassName";

        public void Silence(ActiveDiagnosticTest test)
        {
            try
            {
                Log.DebugFormat("Add silenced check: {0}.{1}", test.ClassName, test.MethodName);
                using (var cmd = SqlHelper.GetTextCommand(InsertSql))
                {
                    // Values travel as parameters and are never spliced into the SQL text.
                    cmd.Parameters.AddWithValue("ClassName", test.ClassName);
                    cmd.Parameters.AddWithValue("MethodName", test.MethodName);
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Silence error: " + e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public void Unsilence(ActiveDiagnosticTest test)
        {
            try
            {
                Log.DebugFormat("Delete silenced check: {0}.{1}", test.ClassName, test.MethodName);
                using (var cmd = SqlHelper.GetTextCommand(DeleteSql))
                {
                    cmd.Parameters.AddWithValue("ClassName", test.ClassName);
                    cmd.Parameters.AddWithValue("MethodName", test.MethodName);
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Unsilence error: " + e);
                throw;
            }
        }


        /// <summary>
        /// Reads every row into a list before returning, so the reader is closed by the time the
        /// caller sees the result. An empty table yields an empty list.
        /// </summary>
        public IEnumerable<ActiveDiagnosticTest> List()
        {
            var result = new List<ActiveDiagnosticTest>();
            try
            {
                Log.Debug("Listing silenced checks");
                using (var cmd = SqlHelper.GetTextCommand(ListSql))
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        var className = DatabaseFunctions.GetString(reader, "ClassName");
                        var methodName = DatabaseFunctions.GetString(reader, "MethodName");
                        result.Add(new ActiveDiagnosticTest(className, methodName));
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("List error: " + e);
                throw;
            }
            return result;
        }
    }
}
