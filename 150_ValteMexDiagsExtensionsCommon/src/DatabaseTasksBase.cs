/*
 * Shared base for tasks that query a SQL database during a diagnostics run. The constructor keeps
 * the task's XML node, gets a SqlDataProductProvider for it and probes the server platform right
 * away to set whether the task is enabled, so a database connection is attempted while the task is
 * being built. Derived tasks read settings through the timeout and row-limit helpers and open
 * connections to the configured database or master through SqlConnectionCreate. They can stream
 * one query into a CSV archive entry with DumpTableIntoCsv.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;


namespace ValteMex.Diags.Extensions.Common
{
    public abstract class DatabaseTasksBase : UniqueFileTask
    {
        private static readonly ILogger Log = Installer.GetLogger<DatabaseTasksBase>();
        protected readonly SqlDataProductProvider sqlDataProvider;
        protected readonly XmlNode taskConfiguration;

        public DatabaseTasksBase(XmlNode node, SqlDatabaseProvider sqlDatabaseProvider) : base(node)
        {
            taskConfiguration = node;
            // Must be assigned before the platform probe below, which connects through this
            // provider.
            sqlDataProvider = sqlDatabaseProvider.GetSqlDataProductProvider(node);
            var databasePlatform = new DatabasePlatformInfo(node, sqlDataProvider);
            // Runs inside the base constructor, before any derived constructor has read its own
            // attributes.
            databasePlatform.DetermineIfTaskIsEnabled(this, node);
        }

        /// <summary>
        /// Returns the CommandTimeout in seconds. The node's value comes first; when it is missing
        /// or unparsable, the app.config DatabaseTimeoutSeconds setting is tried, then
        /// defaultTimeout. Traced: -5 gives defaultTimeout, -1 and 0 give 0, 60 gives 60, and
        /// 3000000 gives int.MaxValue because 3000000 times 1000 exceeds int.MaxValue. Any
        /// exception also yields defaultTimeout.
        /// </summary>
        protected int GetDatabaseTimeout(string givenTimeout, int defaultTimeout)
        {
            try
            {
                // NumberStyles.Any with the invariant culture also accepts forms such as " 60 " or
                // 1,000, which parses as 1000.
                int timeoutSeconds;

                // Checking value from diags
                if (!int.TryParse(givenTimeout, NumberStyles.Any, CultureInfo.InvariantCulture, out timeoutSeconds))
                {
                    // Or checking for default one from app.config 
                    givenTimeout = ConfigurationManager.AppSettings["DatabaseTimeoutSeconds"];
                    if (!int.TryParse(givenTimeout, NumberStyles.Any, CultureInfo.InvariantCulture, out timeoutSeconds))
                    {
                        Log.LogError($"Cannot parse DatabaseTimeoutSeconds value from config, using default one.");
                        // We don't expect to reach this else statement and need this else only as a fallback plan
                        return defaultTimeout;
                    }
                }

                // Values below -1 are invalid
                if (timeoutSeconds < -1) return defaultTimeout;

                // -1 (infinite, as expected from diags) and zero both map to 0, which means no time limit
                if (timeoutSeconds == -1 || timeoutSeconds == 0) // -1 is expected value for infinite timeout from diags side
                {
                    return 0;
                }

                // Capping the value if its millisecond equivalent overflows int.MaxValue
                if (((long) 1000) * timeoutSeconds > Int32.MaxValue) return Int32.MaxValue;

                return timeoutSeconds;
            }
            catch (Exception ex)
            {
                Log.LogError(ex.ToString());
                return defaultTimeout;
            }
        }

        /// <summary>
        /// Reads MaxCountOfRowsInFile from app.config and falls back to 1048575 when it is missing
        /// or not an integer; a parsed zero or negative value is returned unchanged, which makes
        /// DataReaderToCSV write the header only.
        /// </summary>
        protected int GetMaxRowCount()
        {
            // Get Value from App.Config
            int maxRowsCount;

            if (int.TryParse(ConfigurationManager.AppSettings["MaxCountOfRowsInFile"], out maxRowsCount))
            {
                return maxRowsCount;
            }

            Log.LogError($"Cannot parse MaxCountOfRowsInFile value from config, using default one.");
            return 1048575;
        }

        /// <summary>
        /// Runs query on the caller's connection, which this method neither opens nor disposes. It
        /// writes the first result set, at most maxCount rows, to a temp CSV and adds that to the
        /// archive as fileName. Failures are logged through the given logger and not rethrown, and
        /// DeleteFile is called on the temp path either way.
        /// </summary>
        protected void DumpTableIntoCsv(IZipArchive zipStream,
            IDictionary<string, string> dupWatcher,
            string query, SqlConnection conn, int maxCount, string fileName, ILogger log, int databaseTimeout)
        {
            var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.CommandTimeout = databaseTimeout;

                    using (var sqlReader = cmd.ExecuteReader(CommandBehavior.SequentialAccess))
                    {
                        using (FileStream fileStream = File.Open(tempFile, FileMode.Create))
                        {
                            using (var textFile = new StreamWriter(fileStream, Encoding.UTF8))
                            {
                                DatabaseQueryTask.DataReaderToCSV(sqlReader, textFile, maxCount);
                            }
                        }

                        // The StreamWriter has been disposed by now, so the CSV is fully written
                        // before AddFile gets the path.
                        zipStream.AddFile(tempFile, fileName, dupWatcher);
                    }
                }

            }
            catch (Exception ex)
            {
                log.LogError($"Error occured during running Database query task for {query}. Error: {ex}");
            }
            finally
            {
                DeleteFile(tempFile, log);
            }
        }

        /// <summary>
        /// Connects to the task's configured database rather than master.
        /// </summary>
        protected SqlConnection SqlConnectionCreate()
        {
            return SqlConnectionCreate(false);
        }

        protected SqlConnection SqlConnectionCreate(bool connectToMaster)
        {
            return sqlDataProvider.CreateSqlConnection(taskConfiguration, connectToMaster);
        }
    }
}
