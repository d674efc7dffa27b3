/*
 * Holds process-wide database settings and static helpers. The connection string provider is found
 * once and kept: it is either passed to Initialize or named by an app setting. The connection
 * string read from that provider is cached as well. OpenNewDatabaseConnection is what the SQL
 * helpers open their connections through; a failed open is always rethrown, and it is written to
 * the event log only when its message is new or an hour has passed since the last entry. A down/up
 * flag with a retry counter and a recheck timer tracks the server state. The rest are static
 * readers that turn database NULL into defaults, date and boolean string conversions, and CSV
 * output of a DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using ValteMex.Data.Diagnostics;
using Timer = System.Threading.Timer;

namespace ValteMex.Data.SQL
{
    public static class DatabaseFunctions
    {
        /// <summary>
        /// Cached copy of the provider's connection string; empty means not yet read, so the
        /// ConnectionString getter and OpenNewDatabaseConnection fetch it from the provider again.
        /// </summary>
        static string connectionString = string.Empty;
        /// <summary>
        /// Message of the latest open failure that was written to the event log; lastDBError2 holds
        /// the one before it, and together they keep a repeated failure from being logged again
        /// within the hour.
        /// </summary>
        static string lastDBError = "No Error";
        /// <summary>
        /// Hours after which the same open failure is written to the event log again.
        /// </summary>
        private const int ReAlertIntervalHours = 1;
        private static string lastDBError2 = string.Empty;
        /// <summary>
        /// Returned by CommandTimeout; the SqlHelper command builders set their own timeout of 0.
        /// </summary>
        private const int DEFAULT_COMMAND_TIMEOUT = 15;
        private const int DEFAULT_CONNECT_TIMEOUT = 5;
        /// <summary>
        /// Number of SetDBServerState(Down) calls absorbed before the server is marked down; see
        /// the trace at SetDBServerState.
        /// </summary>
        private const int MaxNumberofServerRetries = 10;
        /// <summary>
        /// Timer period between rechecks while the server is marked down, 600000 ms (ten minutes);
        /// the first recheck waits InitialDataBaseRechecktWaitTime, 60000 ms (one minute).
        /// </summary>
        private const int RecheckDataBaseInterval = 600000;
        /// <summary>
        /// Exists only while the server is marked down; it is created in SetDBServerState and
        /// disposed there when the server comes back up.
        /// </summary>
        private static Timer ConnectionTimer;
        /// <summary>
        /// dbDown is read once outside this lock and again inside it, so only one thread changes
        /// the state or the timer.
        /// </summary>
        private static object lockObject = new object();
        private static bool dbDown = false;
        private static int serverFailedConnectionAttempts = 0;
        static bool useUtcDateTime = true;

        /// <summary>
        /// Chooses UtcNow or Now for the timestamps that decide whether an open failure is logged
        /// again.
        /// </summary>
        public static bool UseUtcDateTime
        {
            get { return useUtcDateTime; }
            set { useUtcDateTime = value; }
        }
        const int InitialDataBaseRechecktWaitTime = 60000;

        public static string LastDBError
        {
            get { return lastDBError; }
        }


        enum DBServerState
        {
            Down = 0,
            Up = 1
        }

        public static int CommandTimeout
        {
            get { return DEFAULT_COMMAND_TIMEOUT; }
        }

        /// <summary>
        /// App setting holding the type name of the IConnectionStringProvider to create when
        /// Initialize was not called.
        /// </summary>
        const string SWConnectionStringProviderSettingKey = "SWConnectionStringProvider";
        /// <summary>
        /// Set by Initialize or created once by GetConnectionProvider, then reused for the rest of
        /// the process.
        /// </summary>
        private static IConnectionStringProvider connectionStringProvider;

        public static string ConnectionString
        {
            get
            {
                // An empty string from the provider is not kept, so each read asks the provider
                // again.
                if (connectionString.Length == 0)
                {
                    //Caching connection string for performance reasons.  
                    connectionString = GetConnectionProvider().ConnectionString;
                }
                return connectionString;
            }
        }

        /// <summary>
        /// Clears the cached string, so the next use reads it from the provider again.
        /// </summary>
        public static void ResetConnectionString()
        {
            connectionString = string.Empty;
        }

        /// <summary>
        /// Reads the connection string from the provider again.
        /// </summary>
        public static void RefreshDatabaseConnection()
        {
            connectionString = GetConnectionProvider().ConnectionString;
        }

        /// <summary>
        /// Runs one check at once on the calling thread, through the same method the recheck timer
        /// calls.
        /// </summary>
        public static void CheckDatabaseConnection()
        {
            CheckDataBaseConnection(null);
        }

        /// <summary>
        /// Takes this provider in place of the app setting and reads its connection string at once;
        /// later GetConnectionProvider calls return it without touching configuration.
        /// </summary>
        public static void Initialize(IConnectionStringProvider provider)
        {
            connectionStringProvider = provider;
            connectionString = provider.ConnectionString;
        }

        #region Server Status

        /// <summary>
        /// A successful test open is disposed at once and marks the server up, which also disposes
        /// the recheck timer; when no connection comes back, the timer's schedule is restarted.
        /// </summary>
        private static void CheckDataBaseConnection(object state)
        {
            SqlConnection dbtestconn = DatabaseFunctions.OpenNewDatabaseConnection();
            if (dbtestconn != null)
            {
                dbtestconn.Dispose();
                dbtestconn = null;

                SetDBServerState(DBServerState.Up);
            }
            else
            {
                // Next check in one minute, then every ten minutes.
                ConnectionTimer.Change(InitialDataBaseRechecktWaitTime, RecheckDataBaseInterval);
            }
        }

        /// <summary>
        /// With the counter at 0, ten Down calls raise it to 10 and return; the eleventh sets
        /// dbDown, starts the recheck timer and resets the counter. Up clears the flag, disposes
        /// the timer and resets the counter only when the server was marked down, so an Up while
        /// not down keeps the counter.
        /// </summary>
        private static void SetDBServerState(DBServerState NewState)
        {
            if (NewState == DBServerState.Down)
            {
                if (!dbDown)
                {
                    lock (lockObject)
                    {
                        // Checked again inside the lock because another thread may have changed
                        // dbDown after the first check.
                        if (!dbDown)
                        {
                            if (serverFailedConnectionAttempts < MaxNumberofServerRetries)
                            {
                                serverFailedConnectionAttempts++;
                                return;
                            }
                            dbDown = true;
                            // The callback runs on a thread-pool thread, first after one minute
                            // and then every ten.
                            ConnectionTimer = new Timer(CheckDataBaseConnection, null, InitialDataBaseRechecktWaitTime, RecheckDataBaseInterval);
                            serverFailedConnectionAttempts = 0;
                        }
                    }
                }
            }
            else
            {
                if (dbDown)
                {
                    lock (lockObject)
                    {
                        if (dbDown)
                        {
                            dbDown = false;

                            // The timer is released and the field cleared, so a later marking down
                            // creates a new one.
                            if (ConnectionTimer != null)
                            {
                                ConnectionTimer.Dispose();
                                ConnectionTimer = null;
                            }
                            serverFailedConnectionAttempts = 0;
                        }
                    }
                }
            }

        }

        #endregion Server Status

        #region Database Connection Functions

        /// <summary>
        /// When the provider also implements ISqlConnectionProvider, it opens the connection
        /// itself, and the cache, the open and the failure logging below are skipped. Otherwise the
        /// cached string (filled from the provider when empty) is used and the connection comes
        /// back open; the caller owns it and must dispose it.
        /// </summary>
        public static SqlConnection OpenNewDatabaseConnection()
        {
            var provider = GetConnectionProvider();
            var connectionProvider = provider as ISqlConnectionProvider;

            if (connectionProvider != null) return connectionProvider.OpenSqlConnection();

            if (string.IsNullOrEmpty(connectionString))
            {
                //Caching connection string for performance reasons.  
                connectionString = provider.ConnectionString;
            }

            var newConnection = new SqlConnection(connectionString);

            try
            {
                newConnection.Open();
                return newConnection;
            }
            catch (Exception ex)
            {
                // && binds tighter than ||, so a failure is logged when more than an hour has
                // passed since the last entry, or when its message matches neither of the last two
                // logged messages. Example: failures A, B, A within an hour log A and B only; a
                // new message C is logged at once, and after an hour A is logged again.
                if ((useUtcDateTime ? DateTime.UtcNow : DateTime.Now).Subtract(lastMessageTime).TotalHours > ReAlertIntervalHours || !ex.Message.Equals(LastDBError) && !ex.Message.Equals(lastDBError2))
                {
                    // The previous message moves to the second slot before the new one is stored.
                    lastDBError2 = LastDBError;
                    lastDBError = ex.Message;
                    lastMessageTime = useUtcDateTime ? DateTime.UtcNow : DateTime.Now;

                    // Written as an Error entry with event id 4001; the connection string goes
                    // through MaskPassword first.
                    EventLogging.WriteEntry($"Service was unable to open new database connection when requested.\r\nException {ex.Message}\r\nConnection string - {MaskPassword()}", EventLogEntryType.Error, 4001);
                }

                // Rethrown with its original stack whether or not it was logged, so callers always
                // see the failure.
                throw;
            }
        }

        /// <summary>
        /// The connection comes back open, from the same provider and cache as
        /// OpenNewDatabaseConnection.
        /// </summary>
        public static SqlConnection CreateConnection()
        {
            return OpenNewDatabaseConnection();
        }

        /// <summary>
        /// Opens a new connection over the given connection string (not the provider's). A
        /// credential is handed to SqlClient as the login; a caller already impersonating a
        /// Windows account gets a connection kept out of the pool, so it is not handed on to
        /// another identity.
        /// </summary>
        public static SqlConnection CreateConnection(string connectionString, ValteMex.Orion.Common.Models.Credential credential, bool impersonated)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (impersonated)
                builder.Pooling = false;

            SqlCredential sqlCredential = null;
            if (credential != null)
            {
                // SqlCredential accepts only a read-only SecureString, so the password is frozen
                // first; the caller's SecureString stays read-only from then on.
                credential.Password.MakeReadOnly();
                sqlCredential = new SqlCredential(credential.UserName, credential.Password);
            }

            var newConnection = new SqlConnection(builder.ConnectionString, sqlCredential);
            try
            {
                newConnection.Open();
                return newConnection;
            }
            catch
            {
                // The unopened connection is released before the exception goes on to the caller.
                newConnection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Replaces the first "Password=" field (matched in any case) up to the next ';' or the
        /// end, and any other copy of that exact text. Example: "Server=s;password=abc;User Id=u"
        /// becomes "Server=s;Password=*******;User Id=u". It works on the cached connectionString,
        /// the one OpenNewDatabaseConnection just tried.
        /// </summary>
        private static string MaskPassword()
        {
            if (String.IsNullOrEmpty(connectionString))
                return connectionString;

            int passwordIndex = connectionString.IndexOf("Password=", StringComparison.OrdinalIgnoreCase);
            if (passwordIndex < 0)
            {
                return connectionString;
            }
            int passwordEndIndex = connectionString.IndexOf(";", passwordIndex, StringComparison.Ordinal);
            if (passwordEndIndex < 0)
            {
                passwordEndIndex = connectionString.Length;
            }
            string passwordFields = connectionString.Substring(passwordIndex, passwordEndIndex - passwordIndex);
            return connectionString.Replace(passwordFields, "Password=*******");
        }

        #endregion Database Connection Functions

        #region Functions for database results
        /// <summary>
        /// The name overloads below resolve the column through GetOrdinal and call the ordinal
        /// overloads. A NULL column reads as a default (0, false, empty string, DateTime.MinValue,
        /// Guid.Empty, SqlBinary.Null), so NULL and a stored default look the same; the GetNullable
        /// methods keep them apart. Only the overloads declared with this are extension methods.
        /// </summary>
        public static byte GetByte(this IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetByte(reader, fieldOrdinal);
        }

        public static byte GetByte(IDataReader reader, int fieldOrdinal)
        {
            if (!reader.IsDBNull(fieldOrdinal))
            {
                return reader.GetByte(fieldOrdinal);
            }
            return 0;
        }

        /// <summary>
        /// The column is read with GetSqlBinary, so the reader must be a SqlDataReader; NULL gives
        /// SqlBinary.Null, whose IsNull is true, rather than an empty value.
        /// </summary>
        public static SqlBinary GetTimestamp(SqlDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetTimestamp(reader, fieldOrdinal);
        }

        public static SqlBinary GetTimestamp(SqlDataReader reader, int fieldOrdinal)
        {
            if (!reader.IsDBNull(fieldOrdinal))
            {
                return reader.GetSqlBinary(fieldOrdinal);
            }
            return SqlBinary.Null;
        }

        public static DateTime GetDateTime(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetDateTime(reader, fieldOrdinal);
        }
        public static DateTime GetDateTime(IDataReader reader, int index)
        {
            // A NULL column comes back from reader[index] as DBNull.Value, not null, so IsDBNull
            // is the test that decides.
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetDateTime(index);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// NULL reads as DateTime.MinValue; the stored value is marked with the given kind, not
        /// converted.
        /// </summary>
        public static DateTime GetDateTime(this IDataReader reader, string fieldName, DateTimeKind kind)
        {
            return DateTime.SpecifyKind(GetDateTime(reader, fieldName), kind);
        }

        public static bool GetBoolean(this IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);

            return GetBoolean(reader, fieldOrdinal);
        }

        public static bool GetBoolean(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetBoolean(index);
            }

            return false;
        }

        public static string GetString(this IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);

            return GetString(reader, fieldOrdinal);
        }

        public static string GetString(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetString(index);
            }

            return string.Empty;
        }

        /// <summary>
        /// NULL reads as defaultValue.
        /// </summary>
        public static string GetString(this IDataReader reader, string fieldName, string defaultValue)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return reader.IsDBNull(fieldOrdinal) ? defaultValue : reader.GetString(fieldOrdinal);
        }

        public static Int16 GetInt16(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetInt16(reader, fieldOrdinal);
        }

        public static Int16 GetInt16(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetInt16(index);
            }
            return 0;
        }

        public static Int32 GetInt32(this IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetInt32(reader, fieldOrdinal);
        }

        public static Int32 GetInt32(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetInt32(index);
            }
            return 0;
        }

        public static int? GetNullableInt32(this IDataReader reader, string fieldName)
        {
            return GetNullableInt32(reader, reader.GetOrdinal(fieldName));
        }

        /// <summary>
        /// Unlike GetInt32, NULL reads as null.
        /// </summary>
        public static int? GetNullableInt32(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : reader.GetInt32(index);
        }

        public static short? GetNullableInt16(this IDataReader reader, string fieldName)
        {
            return GetNullableInt16(reader, reader.GetOrdinal(fieldName));
        }

        public static short? GetNullableInt16(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : reader.GetInt16(index);
        }

        public static DateTime? GetNullableDateTime(this IDataReader reader, string fieldName)
        {
            return GetNullableDateTime(reader, reader.GetOrdinal(fieldName));
        }

        /// <summary>
        /// Unlike GetDateTime, NULL reads as null; the value is not converted.
        /// </summary>
        public static DateTime? GetNullableDateTime(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : reader.GetDateTime(index);
        }

        public static long? GetNullableLong(this IDataReader reader, string fieldName)
        {
            return GetNullableLong(reader, reader.GetOrdinal(fieldName));
        }

        public static long? GetNullableLong(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : reader.GetInt64(index);
        }

        public static Int64 GetLong(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetLong(reader, fieldOrdinal);
        }

        public static Int64 GetLong(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetInt64(index);
            }
            return 0;
        }

        public static double GetDouble(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetDouble(index);
            }

            return 0;
        }

        public static float GetFloat(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetFloat(index);
            }
            return 0;
        }


        public static double GetDouble(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetDouble(reader, fieldOrdinal);
        }

        public static float GetFloat(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetFloat(reader, fieldOrdinal);
        }

        public static Guid GetGuid(IDataReader reader, string fieldName)
        {
            int fieldOrdinal = reader.GetOrdinal(fieldName);
            return GetGuid(reader, fieldOrdinal);
        }

        public static Guid GetGuid(IDataReader reader, int index)
        {
            if (reader[index] != null && !reader.IsDBNull(index))
            {
                return reader.GetGuid(index);
            }

            return Guid.Empty;
        }

        #endregion

        /// <summary>
        /// SQL text read from a module's XML: line breaks and tabs become spaces and the ends are
        /// trimmed, so the statement runs as one line. Null stays null.
        /// </summary>
        public static string CleanSQLParam(string sql)
        {
            if (sql == null)
                return null;

            return sql.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Trim();
        }

        #region Date Functions
        /// <summary>
        /// Example: 1 Jan 1900 00:00 has OA date 2, giving "0"; noon that day gives "0.5". The
        /// number is written with invariant culture, so the decimal mark is always '.'.
        /// </summary>
        public static string ReformatDateTimeToSqlDouble(DateTime value)
        {
            return Convert.ToString(value.ToOADate() - 2, CultureInfo.InvariantCulture);
        }

        public static string DatabaseDateTimeFormatString
        {
            // FFF writes up to three fraction digits and drops trailing zeros; 1 Feb 2023
            // 14:05:09.120 gives "20230201 14:05:09.12". The quoted ':' and '.' are literals, so
            // the culture's time separator is not used.
            get { return "yyyyMMdd HH':'mm':'ss'.'FFF"; }
        }

        public static string ToDatabaseDateTimeString(DateTime date)
        {
            return date.ToString(DatabaseDateTimeFormatString);
        }

        /// <summary>
        /// H, m and s accept one or two digits and FFFFFFF accepts up to seven fraction digits, so
        /// both ToDatabaseDateTimeString output and shorter forms such as "20230201 9:5:3" parse.
        /// </summary>
        private static readonly string[] DatabaseDateTimeParsingFormatStrings = new[]
                                                                                {
                                                                                    "yyyyMMdd H':'m':'s",
                                                                                    "yyyyMMdd H':'m':'s'.'FFFFFFF",
                                                                                };

        /// <summary>
        /// The whole string must match one pattern; DateTimeStyles.None makes surrounding spaces
        /// fail the parse.
        /// </summary>
        public static bool TryParseDatabaseDateTimeString(string s, out DateTime result)
        {
            return DateTime.TryParseExact(s, DatabaseDateTimeParsingFormatStrings, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }
        #endregion

        #region ConvertToBool
        /// <summary>
        /// Only the first character counts, case-insensitive: "yes", "True", " 1" and "10" give
        /// true; "no", "", null and "-1" give false. Leading whitespace is trimmed only when the
        /// string starts with a space, so "\ty" gives false.
        /// </summary>
        public static bool ConvertStringToBool(string value)
        {
            if (value != null)
            {
                if (value.StartsWith(" "))
                {
                    value = value.TrimStart();
                }
                if (value.Length > 0)
                {
                    char newVal = char.ToUpperInvariant(value[0]);

                    switch (newVal)
                    {
                        case '1':
                        case 'T':       // True
                        case 'Y':       // Yes
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region EventLogs
        /// <summary>
        /// Time of the last open-failure event log entry; its default DateTime.MinValue means the
        /// first failure always passes the one-hour test.
        /// </summary>
        private static DateTime lastMessageTime;
        #endregion

        #region CSV Helpers

        /// <summary>
        /// Writes a header line of escaped column names, then one line per row; values are trimmed
        /// and escaped, and DBNull leaves an empty field. Example: columns Name and Note with the
        /// row ("a b", NULL) give the lines Name,Note and "a b",. The writer is neither flushed nor
        /// closed here.
        /// </summary>
        public static void DataTableToCSV(DataTable table, StreamWriter csvStream)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (csvStream == null)
            {
                throw new ArgumentNullException("csvStream");
            }

            bool firstValue = true;
            foreach (DataColumn column in table.Columns)
            {
                if (!firstValue)
                {
                    csvStream.Write(",");
                }
                firstValue = false;

                csvStream.Write(EscapeCsvString(column.ColumnName));
            }
            csvStream.WriteLine();

            foreach (DataRow dataRow in table.Rows)
            {
                firstValue = true;
                foreach (object value in dataRow.ItemArray)
                {
                    if (!firstValue)
                    {
                        csvStream.Write(",");
                    }
                    firstValue = false;
                    if (!Convert.IsDBNull(value))
                    {
                        csvStream.Write(EscapeCsvString(value.ToString().Trim()));
                    }
                }
                csvStream.WriteLine();
            }
        }

        /// <summary>
        /// A value with no comma, space, tab, line break or quote comes back as is; otherwise it is
        /// wrapped in quotes with each quote doubled, so say "hi" becomes "say ""hi""". source must
        /// not be null.
        /// </summary>
        public static string EscapeCsvString(string source)
        {
            char[] test = new[]
            {
                ',',
                ' ',
                '\t',
                '\r',
                '\n',
                '"',
            };
            if (source.IndexOfAny(test) == -1)
                return source;

            // column contains commas or quotes - it must be contracted in quotes 
            // and every quote in content must be doubled (escaped)
            var ret = new StringBuilder();
            ret.Append('"');
            foreach (Char ch in source)
            {
                if (ch == '"')
                {
                    ret.Append('"');
                }
                ret.Append(ch);
            }
            ret.Append('"');
            return ret.ToString();
        }

        #endregion

        #region GetConnectionProvider
        /// <summary>
        /// Creates the provider once. The app setting must name a type that Type.GetType can load
        /// (assembly-qualified for a type outside this assembly or mscorlib), that implements
        /// IConnectionStringProvider, and that has a public parameterless constructor. Every
        /// failure is written to the event log and thrown, and the instance created is kept for
        /// later calls.
        /// </summary>
        public static IConnectionStringProvider GetConnectionProvider()
        {
            if (connectionStringProvider == null)
            {
                string type = System.Configuration.ConfigurationManager.AppSettings.Get(SWConnectionStringProviderSettingKey);
                if (string.IsNullOrEmpty(type))
                {
                    string error = "No connectionstring provider specified.";
                    EventLogging.WriteEntry(error);

                    throw new ApplicationException(error);
                }

                try
                {
                    // Passing true makes a name that can't be resolved throw instead of returning
                    // null.
                    Type connectionStringProviderType = Type.GetType(type, true);
                    if (!typeof(IConnectionStringProvider).IsAssignableFrom(connectionStringProviderType))
                    {
                        throw new ApplicationException("Specified connection string provider does not implement IConnectionStringProvider interface.");
                    }

                    connectionStringProvider = Activator.CreateInstance(connectionStringProviderType) as IConnectionStringProvider;
                }
                catch (Exception ex)
                {
                    EventLogging.WriteEntry("Error getting connection string to application database. " + ex.Message);
                    throw;
                }
            }
            return connectionStringProvider;
        }
        #endregion
    }
}
