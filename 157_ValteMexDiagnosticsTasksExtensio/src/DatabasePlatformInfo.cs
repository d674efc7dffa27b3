/*
 * Detects the SQL platform that a task's connection points at and uses it to decide whether a task
 * may run. The constructor asks DatabaseHelper to query SERVERPROPERTY('EngineEdition') and keeps
 * the mapped platform, falling back to SQLServer when the query fails. DetermineIfTaskIsEnabled
 * then reads a task node's RunOnDatabase attribute, parses it into RunOnDatabase flags and
 * compares them with the stored platform to set the task's EnabledOnThisPlatform.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker;
using ValteMex.DepInjectedClassWalker.Attributes;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    [Lifestyle(Lifestyle.FactoryWithWardenFactory, wardenFactory: typeof(DatabasePlatformInfogWardenFactory))]
    public class DatabasePlatformInfo
    {
        private readonly DatabasePlatform dbPlatform;
        private static readonly ILogger log = Installer.GetLogger<DatabasePlatformInfo>();
        public enum DatabasePlatform
        {
            SQLServer = 1,
            AzureSQL = 2,
            AzureSQLManagedInstance = 3
        }

        internal class DatabaseHelper
        {
            /// <summary>
            /// Uses a non-master connection from the provider, and the using blocks dispose the
            /// connection, command and reader. A result with no row gives SQLServer.
            /// </summary>
            public DatabasePlatform GetPlatform(XmlNode taskConfiguration, SqlDataProductProvider sqlDataProvider)
            {
                using (SqlConnection connection
                    = sqlDataProvider.CreateSqlConnection(taskConfiguration, false))
                {
                        using (SqlCommand command = new SqlCommand("SELECT SERVERPROPERTY('EngineEdition')", connection))
                        {
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    var rawEngineEdition = reader.GetInt32(0);
                                    return ConvertEngineEdition(rawEngineEdition);
                                }
                            }
                        }
                    }
                return DatabasePlatform.SQLServer;
            }

            /// <summary>
            /// Maps edition 5 to AzureSQL and 8 to AzureSQLManagedInstance; every other value gives
            /// SQLServer.
            /// </summary>
            private DatabasePlatform ConvertEngineEdition(int engineEdition)
            {
                switch (engineEdition)
                {
                    case 5:
                        return DatabasePlatform.AzureSQL;
                    case 8:
                        return DatabasePlatform.AzureSQLManagedInstance;
                    default:
                        return DatabasePlatform.SQLServer;
                }
            }
        }

        public DatabasePlatformInfo(XmlNode taskConfiguration, SqlDataProductProvider sqlDataProvider)
        {
            // Any exception, such as a connection failure, is logged and replaced by the SQLServer
            // platform, so this step never makes construction throw.
            try
            {
                dbPlatform = new DatabaseHelper().GetPlatform(taskConfiguration, sqlDataProvider);
            }
            catch (Exception ex)
            {
                log.LogError($"Unable to acquire database platform: {ex}. Fallback to {DatabasePlatform.SQLServer} platform is applied.");
                dbPlatform = DatabasePlatform.SQLServer;
            }
        }

        public void DetermineIfTaskIsEnabled(Task task, XmlNode node)
        {
            // Without the attribute, the task's EnabledOnThisPlatform is left as it was.
            XmlAttribute att = node.Attributes["RunOnDatabase"];

            if (att != null)
            {
                RunOnDatabase runOnDatabase = ParseRunOnDatabase(att.Value);
                task.EnabledOnThisPlatform = GetEnabledOnThisPlatform(runOnDatabase, dbPlatform);
                if (!task.EnabledOnThisPlatform)
                    log.LogInformation("Task " + task.Description + " cannot be executed on current database platform");
            }
        }

        /// <summary>
        /// Turns a pipe-separated list into RunOnDatabase flags: "SQLServer|AzureSQL" becomes
        /// "SQLServer, AzureSQL", which Enum.Parse combines with a bitwise OR. Names are
        /// case-sensitive, and a null, empty or unparsable value gives DoNotRun.
        /// </summary>
        public static RunOnDatabase ParseRunOnDatabase(String runOnDatabase)
        {
            if (String.IsNullOrEmpty(runOnDatabase))
            {
                return RunOnDatabase.DoNotRun;
            }

            RunOnDatabase retVal = RunOnDatabase.DoNotRun;
            runOnDatabase = runOnDatabase.Replace("|", ", ");
            try
            {
                retVal = (RunOnDatabase) Enum.Parse(typeof (RunOnDatabase), runOnDatabase);
            }
            catch(Exception ex)
            {
                log.LogError($"Unable to parse {runOnDatabase}: {ex}");
            }
            return retVal;
        }

        /// <summary>
        /// DoNotRun always disables the task and a value containing All enables it. Otherwise the
        /// task runs only when one of its requested platforms matches the detected one.
        /// </summary>
        private static bool GetEnabledOnThisPlatform(RunOnDatabase runOnDatabase, DatabasePlatform dbPlatform)
        {
            if (runOnDatabase == RunOnDatabase.DoNotRun)
                return false;
            if (runOnDatabase.HasFlag(RunOnDatabase.All))
                return true;
            if (runOnDatabase.HasFlag(RunOnDatabase.AzureSQL) &&
                    dbPlatform.HasFlag(DatabasePlatform.AzureSQL) ||
                runOnDatabase.HasFlag(RunOnDatabase.AzureSQLManagedInstance) &&
                    dbPlatform.HasFlag(DatabasePlatform.AzureSQLManagedInstance) ||
                runOnDatabase.HasFlag(RunOnDatabase.SQLServer) &&
                    dbPlatform.HasFlag(DatabasePlatform.SQLServer))
                return true;
            return false;
        }
    }
}
