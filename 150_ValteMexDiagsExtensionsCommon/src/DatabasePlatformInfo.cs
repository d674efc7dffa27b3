/*
 * Works out which SQL platform a task's database runs on and uses it to decide whether the task
 * may run there. The constructor has the nested helper connect through the given provider and read
 * SERVERPROPERTY('EngineEdition'). It keeps the mapped platform in a field and falls back to SQL
 * Server on any failure. DetermineIfTaskIsEnabled then parses the task node's RunOnDatabase
 * attribute into RunOnDatabase flags and compares them with the stored platform to set the task's
 * EnabledOnThisPlatform.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
    public class DatabasePlatformInfo
    {
        private static readonly ILogger log = Installer.GetLogger<DatabasePlatformInfo>();
        /// <summary>
        /// Set once in the constructor, from the server or from the SQL Server fallback, and read
        /// by each later DetermineIfTaskIsEnabled call.
        /// </summary>
        private DatabasePlatform dbPlatform;

        public DatabasePlatformInfo(XmlNode taskConfiguration, SqlDataProductProvider sqlDataProvider)
        {
            // Any exception here, such as a failed connection or query, is logged and replaced by
            // the SQL Server platform, so a server that can't be reached does not stop
            // construction.
            try
            {
                var helper = new DatabaseHelper();
                dbPlatform = helper.GetPlatform(taskConfiguration, sqlDataProvider);
            }
            catch (Exception ex)
            {
                log.LogError(
                    $"Unable to acquire database platform: {ex}. Fallback to {DatabasePlatform.SQLServer} platform is applied.");
                dbPlatform = DatabasePlatform.SQLServer;
            }
        }

        public enum DatabasePlatform
        {
            SQLServer = 1,
            AzureSQL = 2,
            AzureSQLManagedInstance = 3
        }

        internal class DatabaseHelper
        {
            public DatabasePlatform GetPlatform(XmlNode taskConfiguration, SqlDataProductProvider sqlDataProvider)
            {
                // The false argument is passed as connectToMaster, so the probe targets the task's
                // configured database rather than master; connection, command and reader are all
                // disposed by the using blocks.
                using (var connection = sqlDataProvider.CreateSqlConnection(taskConfiguration, false))
                {
                    using (var cmd = new SqlCommand("SELECT SERVERPROPERTY('EngineEdition')", connection))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                var engineEdition = reader.GetInt32(0);

                                return ConvertEngineEdition(engineEdition);
                            }
                        }
                    }
                }

                // Reached only when the query returns no row; the server is then treated as SQL
                // Server.
                return DatabasePlatform.SQLServer;
            }

            private DatabasePlatform ConvertEngineEdition(int engineEdition)
            {
                // Only editions 5 and 8 are told apart; any other value, such as 2 or 3, maps to
                // SQLServer.
                switch (engineEdition)
                {
                    case 5:
                        return DatabasePlatform.AzureSQL;
                    case 8:
                        return DatabasePlatform.AzureSQLManagedInstance;
                }

                return DatabasePlatform.SQLServer;
            }
        }

        public void DetermineIfTaskIsEnabled(Task task, XmlNode node)
        {
            // When the attribute is absent, the task's EnabledOnThisPlatform is left as it is.
            var runOnDatabase = node.Attributes["RunOnDatabase"];
            if (runOnDatabase != null)
            {
                var runOnDatabaseEnum = ParseRunOnDatabase(runOnDatabase.Value);
                task.EnabledOnThisPlatform = GetEnabledOnThisPlatform(runOnDatabaseEnum, dbPlatform);
                if (!task.EnabledOnThisPlatform)
                {
                    log.LogInformation("Task " + task.Description + " cannot be executed on current database platform");
                }
            }
        }

        public static RunOnDatabase ParseRunOnDatabase(string runOnDatabase)
        {
            if (string.IsNullOrEmpty(runOnDatabase))
            {
                return RunOnDatabase.DoNotRun;
            }

            var parsedRunOnDatabase = RunOnDatabase.DoNotRun;

            // A value such as SQLServer|AzureSQL becomes "SQLServer, AzureSQL", the
            // comma-separated form Enum.Parse accepts for combined flags.
            runOnDatabase = runOnDatabase.Replace("|", ", ");
            try
            {
                // This Enum.Parse overload is case-sensitive, so names must match the
                // RunOnDatabase members exactly; a numeric string also parses.
                parsedRunOnDatabase = (RunOnDatabase) Enum.Parse(typeof(RunOnDatabase), runOnDatabase);
            }
            catch (Exception ex)
            {
                // A value that does not parse leads to DoNotRun, which disables the task.
                log.LogError($"Unable to parse {runOnDatabase}: {ex}");
                return parsedRunOnDatabase;
            }

            return parsedRunOnDatabase;
        }

        private static bool GetEnabledOnThisPlatform(RunOnDatabase runOnDatabase, DatabasePlatform dbPlatform)
        {
            // DoNotRun is checked first, so it disables the task whatever the platform.
            if (runOnDatabase == RunOnDatabase.DoNotRun)
            {
                return false;
            }

            if (runOnDatabase.HasFlag(RunOnDatabase.All))
            {
                return true;
            }

            // Otherwise the task is enabled when any requested platform flag is also set in the
            // detected platform value.
            if (runOnDatabase.HasFlag(RunOnDatabase.AzureSQL) && dbPlatform.HasFlag(DatabasePlatform.AzureSQL) ||
                runOnDatabase.HasFlag(RunOnDatabase.AzureSQLManagedInstance) && dbPlatform.HasFlag(DatabasePlatform.AzureSQLManagedInstance) ||
                runOnDatabase.HasFlag(RunOnDatabase.SQLServer) && dbPlatform.HasFlag(DatabasePlatform.SQLServer))
            {
                return true;
            }
            return false;
        }
    }
}
