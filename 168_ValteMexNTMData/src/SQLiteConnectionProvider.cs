using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.NTM.Data.DataBaseUpdater;

namespace ValteMex.NTM.Data
{
    /// <summary>
    /// Connection provider of the map file, an SQLite database.
    /// </summary>
    public class SQLiteConnectionProvider : ConnectionProviderBase
    {
        private readonly string _databaseCreationScript;
        private Func<string> _getPassword;

        private readonly string databaseFile;
        private SQLiteConnection connection;
        Log log = new Log();

        public SQLiteConnectionProvider(string databaseFilePath, string databaseCreationScript = null, Func<string> getPassword = null)
        {
            databaseFile = databaseFilePath;
            _databaseCreationScript = databaseCreationScript;
            _getPassword = getPassword ?? (() => null);
        }

        /// <summary>
        /// For an existing map, named the way part of the client calls it.
        /// </summary>
        public SQLiteConnectionProvider(string databaseFilePath, Func<string> passwordResolver)
            : this(databaseFilePath, null, passwordResolver)
        {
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
                    connection = new SQLiteConnection(GetConnectionString());
                }
                if (connection.State == ConnectionState.Closed)
                {
                    try
                    {
                        connection.Open();
                    }
                    catch (SQLiteException e)
                    {
                        log.Info("Can't open connection", e);
                        throw;
                    }
                }
                return connection;
            }
        }

        /// <summary>
        /// Sets the map file's password to the one the resolver gives (an empty one leaves the file
        /// unencrypted); the provider opens the file with it from then on.
        /// </summary>
        public void ChangePassword(Func<string> getNewPassword)
        {
            var password = getNewPassword();
            ((SQLiteConnection)OpenConnection).ChangePassword(string.IsNullOrEmpty(password) ? null : password);
            _getPassword = getNewPassword;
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
            SQLiteConnection.CreateFile(DataSourceName);
            ExecuteCreationScript();
        }

        public override void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        public override DbParameter ProvideDbParameter(string name, object value)
        {
            return new SQLiteParameter(Prefixed(name), value ?? DBNull.Value);
        }

        public override DbParameter ProvideDbParameter(string name, DbType value)
        {
            return new SQLiteParameter(Prefixed(name), value);
        }

        public override DbParameter ProvideDbParameter(string name, DbType type, int length, object value)
        {
            return new SQLiteParameter(Prefixed(name), type, length) { Value = value ?? DBNull.Value };
        }

        public override DbParameter ProvideNoValueDbParameter(string name, DbType type, int length)
        {
            return new SQLiteParameter(Prefixed(name), type, length);
        }

        public override DbParameter ProvideDbParameter(string name, DbType type, object value)
        {
            return new SQLiteParameter(Prefixed(name), type) { Value = value ?? DBNull.Value };
        }

        /// <summary>
        /// The naming prefix is added where the caller left it out.
        /// </summary>
        private static string Prefixed(string name)
        {
            return name.StartsWith("@") || name.StartsWith(":") || name.StartsWith("$") ? name : "@" + name;
        }

        public override DbDataAdapter ProvideDbDataAdapter(DbCommand command)
        {
            return new SQLiteDataAdapter((SQLiteCommand)command);
        }

        public override IMapVersionUpdater ProvideMapUpdater()
        {
            return new SqlCeMapVersionUpdater(this);
        }

        /// <summary>
        /// Opening the map with the given password is the test; only SQLiteException counts as a wrong password.
        /// </summary>
        public static bool ValidatePassword(string mapPath, string pass)
        {
            try
            {
                using (var provider = new SQLiteConnectionProvider(mapPath, string.Empty, () => pass))
                {
                    // A wrong key is found on the first read, not on open.
                    using (var command = provider.OpenConnection.CreateCommand())
                    {
                        command.CommandText = "SELECT count(*) FROM sqlite_master";
                        command.ExecuteScalar();
                    }
                }
                return true;
            }
            catch (SQLiteException)
            {
                return false;
            }
        }

        private void ExecuteCreationScript()
        {
            new SqlHelper(this).ExecuteNonQueryTransaction(GetDatabaseCreationBatches().ToList());
        }

        /// <summary>
        /// The creation script is split into batches on lines that hold only "go".
        /// </summary>
        private IEnumerable<string> GetDatabaseCreationBatches()
        {
            if (!File.Exists(_databaseCreationScript))
            {
                throw new IOException("Database creation script does not exist.");
            }
            var batches = new List<string>();
            var sb = new StringBuilder();
            foreach (var line in File.ReadLines(_databaseCreationScript).Select(l => l.Trim()))
            {
                if (line.Equals("go", StringComparison.OrdinalIgnoreCase))
                {
                    batches.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                sb.AppendLine(line);
            }
            if (sb.Length > 0)
            {
                batches.Add(sb.ToString());
            }
            return batches.Where(b => b.Trim().Length > 0);
        }

        private string GetConnectionString()
        {
            // No store joins an ambient transaction: the code opens none, and each write commits by itself.
            var builder = new SQLiteConnectionStringBuilder { DataSource = DataSourceName, FailIfMissing = true, Enlist = false };
            var password = _getPassword();
            if (!string.IsNullOrEmpty(password))
            {
                builder.Password = password;
            }
            return builder.ConnectionString;
        }
    }
}
