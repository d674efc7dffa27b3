using System.Data.Common;
using System.Data.SqlClient;
using ValteMex.Logging;

namespace ValteMex.Data.SQL
{
    public static class DependencyHelper
    {
        public static bool CreateDependency(string query, OnChangeEventHandler changeEventHandler)
        {
            return CreateDependency(null, query, changeEventHandler);
        }

        public static bool CreateDependency(string connectionString, string query, OnChangeEventHandler changeEventHandler)
        {
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    return CreateDependency(connectionString, command, changeEventHandler);
                }
            }
        }

        /// <summary>
        /// The connectionString argument is not used; when the command has no connection, the
        /// default one is used.
        /// </summary>
        public static bool CreateDependency(string connectionString, SqlCommand command, OnChangeEventHandler changeEventHandler)
        {
            //SqlDependency needs a connection to work; if one isn't given use the default one
            SqlConnection connectionToUse = null;
            if (command.Connection == null)
            {
                connectionToUse = DatabaseFunctions.OpenNewDatabaseConnection();
                command.Connection = connectionToUse;
            }

            // connectionToUse is null when the caller gave the connection, so using disposes only
            // a connection opened here.
            using (connectionToUse)
            {
                //will throw ArgumentException if the command specified has an error
                new SqlDependency(command).OnChange += changeEventHandler;

                //We need to Execute the Command (just the first execute on the command object subscribes it for dependency)
                using (var re = command.ExecuteReader()) { re.Close(); }
                // The only way out is true; failures come back as exceptions.
                return true;
            }
        }
    }
}
