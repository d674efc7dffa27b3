/*
 * Builds and queries the string-to-string variable map used for packaging. CreateOrionVariables
 * copies the caller's paths under the KnownOrionVariables keys, then derives internal paths from
 * two bases: the install directory's Packaging folder, and the web root's Packaging folder for
 * committed website tasks. Task state lives under Packaging\Active\<kind>\Committed or \Prepared.
 * MergeVariablesFromAppConfig is meant to run on the map afterwards so that application settings
 * replace or extend it, and CheckVariable reports whether a key holds non-blank text.
 */
namespace ValteMex.Orion.Packages
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;

    using ValteMex.Packaging.Contract;

    public static class OrionVariables
    {
        /// <summary>
        /// Folder names joined with Path.Combine; this one is the base under both the install
        /// directory and the web root.
        /// </summary>
        private static readonly string PackagingDirectory = "Packaging";

        private static readonly string PackagingRepositoryDirectory = "Repository";

        private static readonly string PackagingActiveDirectory = "Active";

        private static readonly string PackagingRootsDirectory = "Roots";

        private static readonly string PackagingUninstallDirectory = "UninstallRules";

        /// <summary>
        /// GetCurrentStateFilePath and CreateOrionVariables build the state file path from the same
        /// fields, so the two always agree.
        /// </summary>
        private static readonly string CurrentStateFilename = "State.xml";

        private static readonly string DatabaseTasksDirectory = "Database";

        /// <summary>
        /// Each task kind keeps its own Committed and Prepared fields, so one kind's folder can be
        /// renamed without touching the others.
        /// </summary>
        private static readonly string DatabaseCommitDirectory = "Committed";

        private static readonly string DatabasePreparedDirectory = "Prepared";

        private static readonly string AssemblyResolverRegistrationTasksDirectory = "AssemblyResolverRegistration";

        private static readonly string AssemblyResolverRegistrationCommitDirectory = "Committed";

        private static readonly string AssemblyResolverRegistrationPreparedDirectory = "Prepared";

        private static readonly string MenuItemsTasksDirectory = "MenuItems";

        private static readonly string MenuItemsCommitDirectory = "Committed";

        private static readonly string MenuItemsPreparedDirectory = "Prepared";

        private static readonly string TimeSeriesTasksDirectory = "TimeSeries";

        private static readonly string TimeSeriesCommitDirectory = "Committed";

        private static readonly string TimeSeriesPreparedDirectory = "Prepared";

        private static readonly string WebsiteTasksDirectory = "Website";

        private static readonly string WebsiteCommitDirectory = "Committed";

        private static readonly string WebsitePreparedDirectory = "Prepared";

        /// <summary>
        /// Example: "C:\Orion" gives "C:\Orion\Packaging\Active\State.xml"; a null directory makes
        /// Path.Combine throw ArgumentNullException.
        /// </summary>
        public static string GetCurrentStateFilePath(string orionInstallDirectory)
        {
            return Path.Combine(orionInstallDirectory, PackagingDirectory, PackagingActiveDirectory, CurrentStateFilename);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile. It forwards with null for
        /// both the compiled web root and the Cortex directory, and with DatabaseMaintenance under
        /// the install directory.
        /// </summary>
        [Obsolete("Use overload with CortexInstallDirectory, CompiledOrionWebRootDirectory and DatabaseMaintenance parameters. Kept for UDT legacy support.", true)]
        public static IDictionary<string, string> CreateOrionVariables(string OrionInstallDirectory, string OrionWebRootDirectory, string CollectorInstallDirectory, string CollectorPluginsDirectory, string InformationServiceV2InstallDirectory, string InformationServiceV2PluginsDirectory, string InformationServiceV2ProvidersDirectory, string InformationServiceV2SchemasDirectory, string InformationServiceV3InstallDirectory, string InformationServiceV3PluginsDirectory, string InformationServiceV3ProvidersDirectory, string InformationServiceV3SchemasDirectory, string JobEngineV1InstallDirectory, string JobEngineV1PluginsDirectory, string JobEngineV2InstallDirectory, string JobEngineV2PluginsDirectory, string PseudoLocalesInstalled)
        {
            return CreateOrionVariables(OrionInstallDirectory, OrionWebRootDirectory, null, CollectorInstallDirectory, CollectorPluginsDirectory, InformationServiceV2InstallDirectory, InformationServiceV2PluginsDirectory, InformationServiceV2ProvidersDirectory, InformationServiceV2SchemasDirectory, InformationServiceV3InstallDirectory, InformationServiceV3PluginsDirectory, InformationServiceV3ProvidersDirectory, InformationServiceV3SchemasDirectory, JobEngineV1InstallDirectory, JobEngineV1PluginsDirectory, JobEngineV2InstallDirectory, JobEngineV2PluginsDirectory, PseudoLocalesInstalled, null, Path.Combine(OrionInstallDirectory, "DatabaseMaintenance"));
        }

        /// <summary>
        /// Obsolete as a warning only; it forwards everything and supplies the install directory
        /// plus "DatabaseMaintenance" as the database maintenance directory.
        /// </summary>
        [Obsolete("Use overload with DatabaseMaintenance parameters", false)]
        public static IDictionary<string, string> CreateOrionVariables(string OrionInstallDirectory, string OrionWebRootDirectory, string CompiledOrionWebRootDirectory, string CollectorInstallDirectory, string CollectorPluginsDirectory, string InformationServiceV2InstallDirectory, string InformationServiceV2PluginsDirectory, string InformationServiceV2ProvidersDirectory, string InformationServiceV2SchemasDirectory, string InformationServiceV3InstallDirectory, string InformationServiceV3PluginsDirectory, string InformationServiceV3ProvidersDirectory, string InformationServiceV3SchemasDirectory, string JobEngineV1InstallDirectory, string JobEngineV1PluginsDirectory, string JobEngineV2InstallDirectory, string JobEngineV2PluginsDirectory, string PseudoLocalesInstalled, string CortexInstallDirectory)
        {
            return CreateOrionVariables(OrionInstallDirectory, OrionWebRootDirectory, CompiledOrionWebRootDirectory, CollectorInstallDirectory, CollectorPluginsDirectory, InformationServiceV2InstallDirectory, InformationServiceV2PluginsDirectory, InformationServiceV2ProvidersDirectory, InformationServiceV2SchemasDirectory, InformationServiceV3InstallDirectory, InformationServiceV3PluginsDirectory, InformationServiceV3ProvidersDirectory, InformationServiceV3SchemasDirectory, JobEngineV1InstallDirectory, JobEngineV1PluginsDirectory, JobEngineV2InstallDirectory, JobEngineV2PluginsDirectory, PseudoLocalesInstalled, CortexInstallDirectory, Path.Combine(OrionInstallDirectory, "DatabaseMaintenance"));
        }

        /// <summary>
        /// Add throws ArgumentException on a repeated key, so every key written here must differ
        /// even when case is ignored. Values may be null, except that OrionInstallDirectory and
        /// OrionWebRootDirectory go into Path.Combine, which throws on null.
        /// </summary>
        public static IDictionary<string, string> CreateOrionVariables(string OrionInstallDirectory, string OrionWebRootDirectory, string CompiledOrionWebRootDirectory, string CollectorInstallDirectory, string CollectorPluginsDirectory, string InformationServiceV2InstallDirectory, string InformationServiceV2PluginsDirectory, string InformationServiceV2ProvidersDirectory, string InformationServiceV2SchemasDirectory, string InformationServiceV3InstallDirectory, string InformationServiceV3PluginsDirectory, string InformationServiceV3ProvidersDirectory, string InformationServiceV3SchemasDirectory, string JobEngineV1InstallDirectory, string JobEngineV1PluginsDirectory, string JobEngineV2InstallDirectory, string JobEngineV2PluginsDirectory, string PseudoLocalesInstalled, string CortexInstallDirectory, string DatabaseMaintenanceDirectory)
        {
            // OrdinalIgnoreCase makes lookups, CheckVariable and the app-config merge match keys
            // whatever their casing.
            var variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            variables.Add(KnownOrionVariables.Path.RootPath, OrionInstallDirectory);
            variables.Add(KnownOrionVariables.Path.Orion.InstallDirectory, OrionInstallDirectory);
            variables.Add(KnownOrionVariables.Path.Orion.Web.RootDirectory, OrionWebRootDirectory);
            variables.Add(KnownOrionVariables.Path.Orion.Web.CompiledRootDirectory, CompiledOrionWebRootDirectory);
            variables.Add(KnownOrionVariables.Path.Collector.InstallDirectory, CollectorInstallDirectory);
            variables.Add(KnownOrionVariables.Path.Collector.PluginsDirectory, CollectorPluginsDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV2.InstallDirectory, InformationServiceV2InstallDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV2.PluginsDirectory, InformationServiceV2PluginsDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV2.ProvidersDirectory, InformationServiceV2ProvidersDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV2.SchemasDirectory, InformationServiceV2SchemasDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV3.InstallDirectory, InformationServiceV3InstallDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV3.PluginsDirectory, InformationServiceV3PluginsDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV3.ProvidersDirectory, InformationServiceV3ProvidersDirectory);
            variables.Add(KnownOrionVariables.Path.InformationServiceV3.SchemasDirectory, InformationServiceV3SchemasDirectory);
            variables.Add(KnownOrionVariables.Path.JobEngineV1.InstallDirectory, JobEngineV1InstallDirectory);
            variables.Add(KnownOrionVariables.Path.JobEngineV1.PluginsDirectory, JobEngineV1PluginsDirectory);
            variables.Add(KnownOrionVariables.Path.JobEngineV2.InstallDirectory, JobEngineV2InstallDirectory);
            variables.Add(KnownOrionVariables.Path.JobEngineV2.PluginsDirectory, JobEngineV2PluginsDirectory);
            variables.Add(KnownOrionVariables.Path.Cortex.InstallDirectory, CortexInstallDirectory);
            variables.Add(KnownOrionVariables.Path.Orion.DatabaseMaintenanceDirectory, DatabaseMaintenanceDirectory);

            // Worked example with install directory "C:\Orion": the repository becomes
            // "C:\Orion\Packaging\Repository" and the roots folder "C:\Orion\Packaging\Roots".
            var packagingDirectory = Path.Combine(OrionInstallDirectory, PackagingDirectory);

            var packagingRepositoryDirectory = Path.Combine(packagingDirectory, PackagingRepositoryDirectory);
            variables.Add(InternalOrionVariables.Path.PackagesRepository, packagingRepositoryDirectory);

            var packagingRootsDirectory = Path.Combine(packagingDirectory, PackagingRootsDirectory);
            variables.Add(InternalOrionVariables.Path.PackagesRoots, packagingRootsDirectory);

            // The Active folder is the base for the state file and for all prepared task folders;
            // it yields "C:\Orion\Packaging\Active\State.xml".
            var packagingStateDirectory = Path.Combine(packagingDirectory, PackagingActiveDirectory);
            var packagingCurrentStateFilePath = Path.Combine(packagingStateDirectory, CurrentStateFilename);
            variables.Add(InternalOrionVariables.Path.CurrentStateFile, packagingCurrentStateFilePath);

            var packagingUninstallDirectory = Path.Combine(packagingDirectory, PackagingUninstallDirectory);
            // This key comes from PackagingVariables rather than InternalOrionVariables, so it
            // lives in the shared packaging namespace of variable names.
            variables.Add(PackagingVariables.Packaging.Public.UninstallRulesFolder, packagingUninstallDirectory);

            // Task folders nest kind then stage, for example
            // "C:\Orion\Packaging\Active\AssemblyResolverRegistration\Committed".
            var assemblyResolverRegistrationCommittedDirectory = Path.Combine(packagingStateDirectory, AssemblyResolverRegistrationTasksDirectory, AssemblyResolverRegistrationCommitDirectory);
            variables.Add(InternalOrionVariables.Path.AssemblyResolverRegistrationCommittedTasksPath, assemblyResolverRegistrationCommittedDirectory);

            var assemblyResolverRegistrationPreparedDirectory = Path.Combine(packagingStateDirectory, AssemblyResolverRegistrationTasksDirectory, AssemblyResolverRegistrationPreparedDirectory);
            variables.Add(InternalOrionVariables.Path.AssemblyResolverRegistrationPreparedTasksPath, assemblyResolverRegistrationPreparedDirectory);

            var databaseCommittedDirectory = Path.Combine(packagingStateDirectory, DatabaseTasksDirectory, DatabaseCommitDirectory);
            variables.Add(InternalOrionVariables.Path.DatabaseCommittedTasksPath, databaseCommittedDirectory);

            var databasePreparedDirectory = Path.Combine(packagingStateDirectory, DatabaseTasksDirectory, DatabasePreparedDirectory);
            variables.Add(InternalOrionVariables.Path.DatabasePreparedTasksPath, databasePreparedDirectory);

            var menuItemsCommittedDirectory = Path.Combine(packagingStateDirectory, MenuItemsTasksDirectory, MenuItemsCommitDirectory);
            variables.Add(InternalOrionVariables.Path.MenuItemsCommittedTasksPath, menuItemsCommittedDirectory);

            var menuItemsPreparedDirectory = Path.Combine(packagingStateDirectory, MenuItemsTasksDirectory, MenuItemsPreparedDirectory);
            variables.Add(InternalOrionVariables.Path.MenuItemsPreparedTasksPath, menuItemsPreparedDirectory);

            var timeSeriesPreparedDirectory = Path.Combine(packagingStateDirectory, TimeSeriesTasksDirectory, TimeSeriesPreparedDirectory);
            variables.Add(InternalOrionVariables.Path.TimeSeriesPreparedTasksPath, timeSeriesPreparedDirectory);

            var timeSeriesCommittedDirectory = Path.Combine(packagingStateDirectory, TimeSeriesTasksDirectory, TimeSeriesCommitDirectory);
            variables.Add(InternalOrionVariables.Path.TimeSeriesCommitedTasksPath, timeSeriesCommittedDirectory);

            // The one derived path not based on the install directory: web root "C:\Web" gives
            // "C:\Web\Packaging\Website\Committed", while prepared website tasks stay under
            // Active.
            var websiteCommittedDirectory = Path.Combine(OrionWebRootDirectory, PackagingDirectory, WebsiteTasksDirectory, WebsiteCommitDirectory);
            variables.Add(InternalOrionVariables.Path.WebsiteCommittedTasksPath, websiteCommittedDirectory);

            var websitePreparedDirectory = Path.Combine(packagingStateDirectory, WebsiteTasksDirectory, WebsitePreparedDirectory);
            variables.Add(InternalOrionVariables.Path.WebsitePreparedTasksPath, websitePreparedDirectory);

            // Stored as the caller's text, with no parsing or check.
            variables.Add(KnownOrionVariables.PseudoLocalesInstalled, PseudoLocalesInstalled);

            return variables;
        }

        /// <summary>
        /// Each appSettings entry is written through the indexer, so an existing key is replaced
        /// instead of throwing as Add would. With the case-insensitive map from
        /// CreateOrionVariables, a setting named "path.rootpath" replaces Path.RootPath.
        /// </summary>
        public static void MergeVariablesFromAppConfig(IDictionary<string, string> variables)
        {
            var appSettings = ConfigurationManager.AppSettings;

            // Without settings the map is left exactly as passed.
            if (appSettings == null)
            {
                return;
            }

            foreach (var key in appSettings.AllKeys)
            {
                var value = appSettings[key];
                variables[key] = value;
            }
        }

        /// <summary>
        /// True only when the key exists and its value has at least one non-whitespace character. A
        /// missing key, null, "" or "   " all give false.
        /// </summary>
        public static bool CheckVariable(IDictionary<string, string> variables, string variableName)
        {
            string variableValue;
            // The return value can be ignored because TryGetValue sets the out string to null on a
            // miss, and null counts as blank below.
            variables.TryGetValue(variableName, out variableValue);

            if (!string.IsNullOrWhiteSpace(variableValue))
            {
                return true;
            }
            return false;
        }
    }
}
