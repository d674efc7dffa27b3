using System.Diagnostics;

namespace ValteMex.Database.Shared.Models
{
    /// <summary>
    /// A settings class holding all necessary configuration to connect to database
    /// </summary>
    public sealed class DatabaseConnectionSettings
    {
        /// <summary>
        /// The string is not checked here; a null only surfaces when a connection is opened.
        /// </summary>
        [DebuggerStepThrough]
        public DatabaseConnectionSettings(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }
    }
}
