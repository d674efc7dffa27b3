/*
 * Builds execution contexts for diagnostic suites. Each context pairs a scenario with target
 * modules, an engine role, a database kind and the EOC flag. The installed modules, engine,
 * database and EOC flag are each detected on first use and cached for the life of the factory, so
 * one instance keeps the state seen at first access. Database detection reads the engine first,
 * and a fresh engine skips the SQL query. Fresh-install contexts hard-code the engine and
 * database, and the topology page hard-codes the engine; every context still reads the EOC flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public class ExecutionContextFactory
    {
        /// <summary>
        /// Holds the values chosen by the factory without changing them; every factory method
        /// passes a fresh array from ToArray, so later changes to the cached module list don't show
        /// through.
        /// </summary>
        private class SuiteExecutionContext : ISuiteExecutionContext
        {
            public SuiteExecutionContext(IEnumerable<ModuleInfo> modules, SuiteExecutionScenario scenario, SuiteExecutionEngine engine, SuiteExecutionDatabase database, bool isEocMode)
            {
                TargetModuleInfo = modules;
                Engine = engine;
                Scenario = scenario;
                Database = database;
                IsEocMode = isEocMode;
            }

            public SuiteExecutionScenario Scenario { get; }

            public SuiteExecutionEngine Engine { get; }

            public SuiteExecutionDatabase Database { get; }

            public IEnumerable<ModuleInfo> TargetModuleInfo { get; }

            public bool IsEocMode { get; }
        }

        private List<ModuleInfo> _moduleInfo;

        /// <summary>
        /// Nullable so that no value means not yet detected; once set, the detected value is reused
        /// and detection never repeats.
        /// </summary>
        private SuiteExecutionEngine? _engine;

        private SuiteExecutionDatabase? _database;

        /// <summary>
        /// Nullable so that a detected false is cached too and the registry isn't read again.
        /// </summary>
        private bool? _isEoc;

        private List<ModuleInfo> ModuleInfo
        {
            get
            {
                // Caching depends only on the null check, so an empty module list is cached just
                // like a populated one.
                if (_moduleInfo == null)
                {
                    _moduleInfo = GetModuleInfo();
                }

                return _moduleInfo;
            }
        }

        private SuiteExecutionEngine ExecutionEngine
        {
            get
            {
                if (!_engine.HasValue)
                {
                    // If AutoDetectEngine throws, _engine stays unset and the next access tries
                    // detection again; the database property below behaves the same way.
                    _engine = AutoDetectEngine();
                }

                return _engine.Value;
            }
        }

        private SuiteExecutionDatabase DatabaseEngine
        {
            get
            {
                if (!_database.HasValue)
                {
                    _database = AutoDetectDatabase();
                }

                return _database.Value;
            }
        }

        private bool IsEocMode
        {
            get
            {
                if (!_isEoc.HasValue)
                {
                    _isEoc = AutoDetectIsEocMode();
                }

                return _isEoc.Value;
            }
        }

        /// <summary>
        /// The first call on a new factory triggers every detection step, including the module
        /// lookup and the database query.
        /// </summary>
        public ISuiteExecutionContext GetDefaultContext()
        {
            return new SuiteExecutionContext(
                ModuleInfo.ToArray(),
                SuiteExecutionScenario.Common,
                ExecutionEngine,
                DatabaseEngine,
                IsEocMode);
        }

        [Obsolete("Method CreateFreshInstallContext() is deprecated and will be deleted soon, please use CreateFreshInstallContext with \"modules\" parameter instead.")]
        public ISuiteExecutionContext CreateFreshInstallContext()
        {
            // Fresh install hard-codes the fresh engine and no database and skips detection because
            // no installation exists yet; only the console mode is still read.
            return new SuiteExecutionContext(
                new ModuleInfo[0],
                SuiteExecutionScenario.Fresh,
                SuiteExecutionEngine.Fresh,
                SuiteExecutionDatabase.None,
                IsEocMode);
        }

        /// <summary>
        /// Uses the same fixed fresh values as the obsolete overload but targets the given modules;
        /// a null argument makes ToArray throw ArgumentNullException.
        /// </summary>
        public ISuiteExecutionContext CreateFreshInstallContext(IEnumerable<ModuleInfo> modules)
        {
            return new SuiteExecutionContext(
                modules.ToArray(),
                SuiteExecutionScenario.Fresh,
                SuiteExecutionEngine.Fresh,
                SuiteExecutionDatabase.None,
                IsEocMode);
        }

        /// <summary>
        /// Targets the caller's modules rather than the installed ones, yet still detects the
        /// engine and queries the current database.
        /// </summary>
        public ISuiteExecutionContext CreateUpgradeContext(IEnumerable<ModuleInfo> modules)
        {
            return new SuiteExecutionContext(
                modules.ToArray(),
                SuiteExecutionScenario.Upgrade,
                ExecutionEngine,
                DatabaseEngine,
                IsEocMode);
        }

        public ISuiteExecutionContext CreateMaintenanceContext()
        {
            return new SuiteExecutionContext(
                ModuleInfo.ToArray(),
                SuiteExecutionScenario.Maintenance,
                ExecutionEngine,
                DatabaseEngine,
                IsEocMode);
        }

        public ISuiteExecutionContext CreateOrionHealthPageContext()
        {
            return new SuiteExecutionContext(
                ModuleInfo.ToArray(),
                SuiteExecutionScenario.OrionHealthPage,
                ExecutionEngine,
                DatabaseEngine,
                IsEocMode);
        }

        public ISuiteExecutionContext CreateOrionTopologyDiagnosticsPageContext()
        {
            // The topology page always uses the main role, whatever installation type was
            // detected.
            return new SuiteExecutionContext(
                ModuleInfo.ToArray(),
                SuiteExecutionScenario.OrionTopologyDiagnosticsPage,
                SuiteExecutionEngine.Main,
                DatabaseEngine,
                IsEocMode);
        }

        private static List<ModuleInfo> GetModuleInfo()
        {
            return ModulesInfoProviderFactory.Create().GetInstalledModulesInfo().ToList();
        }

        private static bool AutoDetectIsEocMode()
        {
            try
            {
                // Requests the 32-bit registry view explicitly, so the same key is read whether
                // the process runs as 32-bit or 64-bit.
                using (var registryHklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var eocRegistry = registryHklm.OpenSubKey("SOFTWARE\\ValteMex\\Orion\\EOC"))
                {
                    // A missing key makes OpenSubKey return null and GetValue throw, which the
                    // catch turns into false; a missing value gives Convert.ToBoolean(null) =
                    // false, a DWORD of 1 gives true, and a string "1" throws FormatException and
                    // also ends as false.
                    return Convert.ToBoolean(eocRegistry.GetValue("IsEocEnabled"));
                }
            }
            catch
            {
                // ignore exceptions (registry key doesn't have to exist)
            }

            return false;
        }

        private static SuiteExecutionEngine AutoDetectEngine()
        {
            var settings = new OrionInstallConfigurationSettings();
            // Maps the configured core installation type; an unrecognised type throws from
            // GetEngineFromInstallationType.
            return GetEngineFromInstallationType(settings.GetCoreConfiguration());
        }

        /// <summary>
        /// A fresh engine skips the SQL query and reports no database.
        /// </summary>
        private SuiteExecutionDatabase AutoDetectDatabase()
        {
            // Reading ExecutionEngine here means engine detection always runs before any database
            // query.
            if (ExecutionEngine == SuiteExecutionEngine.Fresh)
            {
                return SuiteExecutionDatabase.None;
            }

            // Any exception from the query propagates, leaving _database unset so the next access
            // retries.
            using (var command = SqlHelper.GetTextCommand("SELECT SERVERPROPERTY('Edition'), SERVERPROPERTY('EngineEdition')"))
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    var edition = reader.GetString(0);
                    var engineEdition = reader.GetInt32(1);

                    // Only editions whose name contains "azure" in any letter case are split by
                    // engine edition; every other edition counts as SQL Server.
                    if (edition.IndexOf("azure", StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        // on azure, check for business editions
                        switch (engineEdition)
                        {
                            case 5: // azure sql database
                                return SuiteExecutionDatabase.AzureSql;
                            case 8: // azure sql managed instance
                                return SuiteExecutionDatabase.AzureSqlMi;
                            default:
                                throw new InvalidOperationException("Unknown Azure database engine detected!");
                        }
                    }

                    return SuiteExecutionDatabase.SqlServer;
                }
            }

            // Reached only when the query returns no row.
            throw new InvalidOperationException("Could not detect database engine!");
        }

        public SuiteExecutionEngine GetExecutionEngine()
        {
            return ExecutionEngine;
        }

        /// <summary>
        /// Static and internal, so the mapping can be used without running any detection; any
        /// installation type not listed throws.
        /// </summary>
        internal static SuiteExecutionEngine GetEngineFromInstallationType(OrionInstallConfiguration installationType)
        {
            switch (installationType)
            {
                case OrionInstallConfiguration.Full:
                    return SuiteExecutionEngine.Main;
                case OrionInstallConfiguration.AdditionalPoller:
                    return SuiteExecutionEngine.AdditionalPoller;
                case OrionInstallConfiguration.WebOnly:
                    return SuiteExecutionEngine.AdditionalWebsite;
                case OrionInstallConfiguration.HotStandby:
                    return SuiteExecutionEngine.HotStandby;
                case OrionInstallConfiguration.Free:
                    return SuiteExecutionEngine.FreePoller;
                case OrionInstallConfiguration.Basic:
                    return SuiteExecutionEngine.Basic;
                default:
                    throw new InvalidOperationException($"Unknown execution engine '{installationType}' detected!");
            }
        }
    }
}
