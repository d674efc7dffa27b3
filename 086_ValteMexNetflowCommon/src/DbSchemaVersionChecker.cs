/*
 * Decides whether an installed database schema version allows an upgrade, comparing it with a
 * lower bound for Flow Storage and with upper bounds taken from the versions the running code
 * requires. The required versions are read once, during static initialization, from a
 * RequiredVersionInfo into a SchemaVersion. Each check logs the installed version it was given and
 * treats 0 as a fresh installation that passes. When the bound is broken, a check returns false
 * without logging the outcome. Only a passing result writes a log line that names both versions.
 */
using ValteMex.Logging;
using ValteMex.Netflow.Common.Interfaces;

namespace ValteMex.Netflow.Common
{
    public static class DbSchemaVersionChecker
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Holds the three required versions as one value, filled either from separate arguments or
        /// from an IRequiredVersionInfo.
        /// </summary>
        public struct SchemaVersion
        {         
            public int OrionDbVersion;
            public int FlowStorageVersion;
            public System.Version NtaVersion;
            public SchemaVersion(int orionDbVersion, int flowStorageVersion, System.Version ntaVersion)
            {
                OrionDbVersion = orionDbVersion;
                FlowStorageVersion = flowStorageVersion;
                NtaVersion = ntaVersion;
            }

            public SchemaVersion(IRequiredVersionInfo requiredVersionInfo)
            {
                OrionDbVersion = requiredVersionInfo.OrionDBSchemaVersion;
                FlowStorageVersion = requiredVersionInfo.FlowStorageSchemaVersion;
                NtaVersion = requiredVersionInfo.NtaVersion;
            }
        }

        public static SchemaVersion RequiredDbVersionForRun => requiredSchemaVersion;

        /// <summary>
        /// This schema number is paired with the display label below, and an installed Flow Storage
        /// schema under 60 fails the minimum check.
        /// </summary>
        public const int FlowStorageMinVersionForUpgrade = 60;
        public const string FlowStorageMinVersionForUpgradeLabel = "4.4";
        
        /// <summary>
        /// Captured once when the class is first initialized, and both maximum checks compare
        /// against this copy.
        /// </summary>
        private static SchemaVersion requiredSchemaVersion = new SchemaVersion(new RequiredVersionInfo());

        private const string OrionDatabaseName = "Orion DB";
        private const string FlowStorageDatabaseName = "Flow Storage";

        public static bool CheckMinimumFlowStorageVersionForUpgrade(int currentDbVersion)
        {
            return CheckMinimumVersionForUpgrade(currentDbVersion, FlowStorageMinVersionForUpgrade, FlowStorageDatabaseName);
        }

        public static bool CheckMinimumVersionForUpgrade(int currentDbVersion, int minimumSupportedDbVersion, string databaseName)
        {
            log.Info($"Checking minimum NTA {databaseName} version for upgrade, installed version is: {currentDbVersion}");
            // Zero means no schema is installed yet, so the check passes whatever the bound is.
            if (currentDbVersion == 0)
            {
                log.Info($"It's a fresh installation, no {databaseName} upgrade check.");
                return true;
            }
            
            // A version equal to the minimum passes: with a minimum of 60, installed 60 returns
            // true and installed 59 returns false.
            if (currentDbVersion < minimumSupportedDbVersion)
            {
                return false;
            }

            log.Info($"Check passed. Minimum required version: {minimumSupportedDbVersion}, NTA {databaseName} version: {currentDbVersion}");
            return true;
        }

        public static bool CheckMaximumOrionDbVersionForUpgrade(int currentDbVersion)
        {
            return CheckMaximumVersionForUpgrade(currentDbVersion, requiredSchemaVersion.OrionDbVersion, OrionDatabaseName);
        }

        public static bool CheckMaximumFlowStorageVersionForUpgrade(int currentDbVersion)
        {
            return CheckMaximumVersionForUpgrade(currentDbVersion, requiredSchemaVersion.FlowStorageVersion, FlowStorageDatabaseName);
        }

        public static bool CheckMaximumVersionForUpgrade(int currentDbVersion, int requiredVersion, string databaseName)
        {
            log.Info($"Checking maximum NTA {databaseName} version for upgrade, installed version is: {currentDbVersion}");
            if (currentDbVersion == 0)
            {
                log.Info($"It's a fresh installation, no {databaseName} upgrade check.");
                return true;
            }

            // A version equal to the required one passes, so only a newer installed schema fails;
            // with required 5, installed 6 returns false and installed 5 returns true.
            if (currentDbVersion > requiredVersion)
            {
                return false;
            }

            log.Info($"Check passed. Maximum required version: {requiredVersion}, NTA {databaseName} version: {currentDbVersion}");
            return true;
        }
    }
}
