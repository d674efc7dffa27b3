/*
 * Supplies SQL Server Compact connections, parameters and data adapters for one database file,
 * given a file path, a creation-script path and a password callback. The OpenConnection property
 * builds a single cached connection on first use and opens it again whenever it is found closed,
 * clearing a read-only file attribute first. CreateTargetDatabase creates the file through
 * SqlCeEngine, then splits the script on "go" lines and passes the batches to
 * SqlHelper.ExecuteNonQueryTransaction. The password callback is invoked each time a connection
 * string is built rather than being stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using ValteMex.Logging;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data.DataBaseUpdater;

namespace ValteMex.NTM.Data
{
    public class SqlCeConnectionProvider : ConnectionProviderBase
    {
        private readonly string _databaseCreationScript;
        /// <summary>
        /// Called by GetConnectionString and CreateTargetDatabase each time they run; its result is
        /// never kept in a field.
        /// </summary>
        private readonly Func<string> _getPassword;

        private string databaseFile;
        /// <summary>
        /// Created once with the connection string current at that moment, so a later password
        /// change does not alter what this object uses.
        /// </summary>
        private SqlCeConnection connection;
        Log log = new Log();

        public SqlCeConnectionProvider(string databaseFilePath, string databaseCreationScript, Func<string> getPassword)
        {
            databaseFile = databaseFilePath;
            _databaseCreationScript = databaseCreationScript;
            _getPassword = getPassword;
        }

        public override DbConnection OpenConnection
        {
            get
            {
                if (string.IsNullOrEmpty(databaseFile))
                {
                    throw new DataException("There where no database file specified");
                }
                if (connection == null)
                {
                    connection = new SqlCeConnection(GetConnectionString());
                }
                // Only the Closed state triggers an open; a connection in any other state is
                // returned as it is.
                if (connection.State == ConnectionState.Closed)
                {
                    // Clearing the read-only attribute changes the file on disk before the engine
                    // opens it.
                    if (CheckReadonly())
                    {
                        File.SetAttributes(databaseFile, FileAttributes.Normal);
                    }
                    try
                    {
                        connection.Open();
                    }
                    catch (SqlCeException e)
                    {
                        // A failed open on a file that cannot be opened for writing is reported as
                        // UnauthorizedAccessException instead of the original SqlCeException;
                        // otherwise the failure is logged and rethrown unchanged.
                        if (!CheckWritable())
                            throw new UnauthorizedAccessException();
                        log.Info("Can't open connection", e);
                        throw;
                    }
                }
                return connection;
            }
        }

        /// <summary>
        /// Only UnauthorizedAccessException maps to false; any other exception from File.OpenWrite
        /// escapes, including from inside the catch block of OpenConnection.
        /// </summary>
        private bool CheckWritable()
        {
            try
            {
                using (var sr = File.OpenWrite(databaseFile))
                {
                    sr.Close();
                    return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public override string DataSourceName
        {
            get
            {
                if (string.IsNullOrEmpty(databaseFile))
                {
                    throw new DataException("There where no database file specified");
                }
                return databaseFile;
            }
        }

        public override void CreateTargetDatabase()
        {
            if (string.IsNullOrEmpty(databaseFile))
            {
                throw new DataException("There where no database file specified");
            }
            // The encryption flag is added only for a non-empty password, e.g. password "x" and
            // file "m.sdf" give "Data Source = m.sdf;Password=x;Encrypt Database=TRUE".
            var engine = new SqlCeEngine(string.Format("{0};{1}", GetConnectionString(), string.IsNullOrEmpty(_getPassword())
                                                                          ? string.Empty : "Encrypt Database=TRUE"));
            engine.CreateDatabase();
            ExecuteCreationScript();
        }


        /// <summary>
        /// Closes but keeps the cached connection, so a later OpenConnection call opens the same
        /// object again.
        /// </summary>
        public override void Dispose()
        {
            if (connection != null && connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }

        public override DbParameter ProvideDbParameter(string name, object value)
        {
            return new SqlCeParameter(name, value);
        }

        public override DbParameter ProvideNoValueDbParameter(string name, SqlDbType type, int length)
        {
            return new SqlCeParameter(name, type, length);
        }

        public override DbParameter ProvideDbParameter(string name, SqlDbType type, int length, object value)
        {
            return new SqlCeParameter(name, type, length)
            {
                 Value = value
            };
        }

        public override DbParameter ProvideDbParameter(string name, SqlDbType type, object value)
        {
            return new SqlCeParameter(name, type)
                       {
                           Value = value
                       };
        }

        public override DbDataAdapter ProvideDbDataAdapter(DbCommand command)
        {
            return new SqlCeDataAdapter(command as SqlCeCommand);
        }

        public override IMapVersionUpdater ProvideMapUpdater()
        {
            return new SqlCeMapVersionUpdater(this);
        }

        private void ExecuteCreationScript()
        {
            var sqlHelper = new SqlHelper(this);

            var batches = GetDatabaseCreationBatches().ToList();
            sqlHelper.ExecuteNonQueryTransaction(batches);
        }


        private IEnumerable<string> GetDatabaseCreationBatches()
        {
            if (!File.Exists(_databaseCreationScript))
            {
                throw new IOException("Database creation script does not exist.");
            }
            var lines = File.ReadLines(_databaseCreationScript);

            // A line counts as a separator only if it is exactly "go" after trimming, in any case;
            // "GO;" or "go -- note" stays part of the batch text.
            var trimmedLines = lines.Select(line => line.Trim()).Select(line => new { Text = line, EndOfBatch = line.Equals("go", StringComparison.OrdinalIgnoreCase) }).ToArray();

            List<string> batches = new List<string>();
            var sb = new StringBuilder();
            foreach (var lineToken in trimmedLines)
            {
                // Consecutive separators yield an empty batch: lines "CREATE A", "GO", "GO",
                // "CREATE B" give "CREATE A" plus a newline, then "", then "CREATE B" plus a
                // newline.
                if (lineToken.EndOfBatch)
                {
                    batches.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                sb.AppendLine(lineToken.Text);
            }

            // Text after the last separator is still kept as a final batch.
            if (sb.Length > 0)
            {
                batches.Add(sb.ToString());
            }

            return batches;
        }


        private string GetConnectionString()
        {
            // The password is left out when the path contains DataSettings.ServiceDataBaseName as
            // a case-sensitive substring; otherwise a path C:\maps\m.sdf with password abc gives
            // "Data Source = C:\maps\m.sdf;Password=abc".
            return string.Format("Data Source = {0};{1}", DataSourceName,
                                 DataSourceName.Contains(DataSettings.ServiceDataBaseName) ? string.Empty : string.Format("Password={0}", _getPassword()));
        }

        /// <summary>
        /// Returns true if the connection opens, false on SqlCeException; other exceptions, such as
        /// DataException for an empty path or UnauthorizedAccessException, propagate to the caller.
        /// </summary>
        public static bool ValidatePassword(string mapPath, string pass)
        {
            try
            {
                using (var provider = new SqlCeConnectionProvider(mapPath, string.Empty, () => pass))
                {
                    if (provider.OpenConnection == null)
                        return false;
                }
                return true;
            }
            catch (SqlCeException)
            {
                return false;
            }
        }

        /// <summary>
        /// Compact opens the file with the current password and rewrites it encrypted under the new
        /// one; the cached connection keeps its old connection string.
        /// </summary>
        public void ChangePassword(Func<string> getNewPassword)
        {
            using (var engine = new SqlCeEngine(GetConnectionString()))
            {
                engine.Compact(string.Format("Password={0};Encrypt Database=TRUE", getNewPassword()));
            }
        }

        private bool CheckReadonly()
        {
            var file = new FileInfo(databaseFile);
            return file.IsReadOnly;
        }
    }
}
