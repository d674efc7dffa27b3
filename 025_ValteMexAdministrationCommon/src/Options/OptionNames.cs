/*
 * Holds the string keys used to look up command-line and configuration options, as public
 * compile-time constants, plus a nested set of short aliases and one internal key. C# copies const
 * strings into each assembly that uses them at compile time, so a changed value reaches other
 * assemblies only after they are rebuilt. The class has no state and no methods, and renaming a
 * constant changes only its identifier unless the value is built with nameof.
 */
namespace ValteMex.Administration.Common.Options
{
    public static class OptionNames
    {
        /// <summary>
        /// Key casing differs from entry to entry, for example "asService" versus "INSTALLEREXE",
        /// and nothing in this class normalizes case, so keep each value exactly as written.
        /// </summary>
        public const string AsServiceCommandLineOption = "asService";
        public const string ServicePortCommandLineOption = "servicePort";
        public const string OipEmailOptionName = "OipEmail";
        public const string NoTestsCommandLineOption = "NoTests";
        public const string RecoveryCommandLineOption = "ForceRecovery";
        public const string EnvironmentDumpCommandLineOptionName = "EnvironmentDump";
        public const string IgnoreCacheOptionName = "IgnoreCache";
        public const string ProductsToInstallOptionName = "ProductsToInstall";
        /// <summary>
        /// These two keys do not match their constant names: NsisInstallerExeOptionName is
        /// "INSTALLEREXE" and OfflineInstallerPathName is "OFFLINEEXE", so search by the string
        /// value, not the constant name, when tracing where a key is read.
        /// </summary>
        public const string NsisInstallerExeOptionName = "INSTALLEREXE";
        public const string OfflineInstallerPathName = "OFFLINEEXE";
        public const string OipNumberOptionName = "oipNumber";
        /// <summary>
        /// From here on, some constants drop the OptionName suffix; the suffix has no bearing on
        /// lookup, which depends only on the string value.
        /// </summary>
        public const string SkipDotNetUpgrade = "SkipDotNetUpgrade";
        public const string OipEndpointBaseUrlOptionName = "OipEndpointBaseUrl";
        public const string OipOptInOptionName = "OipOptIn";
        public const string ForceCancellationSurveyOptionName = "ForceCancellationSurvey";
        public const string PerformEnvironmentDumpCommandLineOptionName = "PerformEnvironmentDump";
        public const string NoServiceOptionName = "noService";
        public const string CatalogStageOptionName = "CatalogStage";
        public const string LogBaselineTimeName = "LogBaselineTime";
        public const string ProductsOptionName = "Products";
        public const string ComponentsOptionName = "Components";
        public const string DownloadCatalogTypeOptionName = "DownloadCatalogType";
        public const string OfflineBundleUrlOptionName = "OfflineBundleUrl";
        public const string PseudolocalesOptionName = "PSEUDOLOCALES";
        public const string SelectProductsByDefaultOptionName = "SelectProductsByDefault";

        public const string ProductStageCommandLineOption = "ProductStage";

        /// <summary>
        /// The silent-mode key is the single letter "s", a different value from each alias below
        /// ("nt", "cs", "pti", "p", "c", "ps").
        /// </summary>
        public const string SilentModeOptionName = "s";
        public const string SilentCentralizedUpgradeModeOptionName = "SilentCentralizedUpgrade";

        public const string ConfigFilePathOptionName = "ConfigFile";
        public const string InstallPathOptionName = "InstallPath";
        public const string IsAdvancedInstallModeOptionName = "AdvancedInstallMode";
        public const string SkipConfigurationWizardRunOptionName = "SkipConfigurationWizardRun";
        public const string SkipUpdateToMaintenanceOptionName = "SkipUpdateToMaintenance";
        public const string ShowBuildNumbersOptionName = "ShowBuildNumbers";
        public const string RebootOptionName = "Reboot";
        public const string SubInstallersPathName = "subInstallersPath";
        public const string BitsURIName = "BitsURI";
        public const string AutoUpdateOptionName = "autoUpdate";
        public const string IsExternalOptionName = "IsExternal";
        public const string IsEvalOptionName = "IsEval";
        public const string IsSocOptionName = "IsSoc";
        public const string InstallerDBApiUrlOptionName = "InstallerDBApiUrl";
        public const string SessionIdOptionName = "SESSIONID";
        public const string MainPollerHostnameOptionName = "MainPollerHostname";
        public const string SkipRequirementsOptionName = "SkipRequirements";

        public const string WorkflowTypeOptionName = "WorkflowType";
        public const string ServerTypeOptionName = "ServerType";
        
        public const string IsStandbyOptionName = "IsStandby";

        public const string DisableSwaAuthentication = "DisableSwaAuthentication";
        public const string SkipCentralizedUpgradeBlockerName = "SkipCentralizedUpgradeBlocker";

        public const string PluginsPathOptionName = "PluginsPath";

        public const string WebConsoleUserName = "WebConsoleUserName";

        public const string WebConsolePassword = "WebConsolePassword";

        public const string LogMsiVerbose = "LogMsiVerbose";

        public const string Uninstall = "Uninstall";
        /// <summary>
        /// Uninstall's key matches its constant name, but ForcedUninstall's key is "force".
        /// </summary>
        public const string ForcedUninstall = "force";

        public const string Repair = "Repair";

        public const string SkipOs = "SkipOs";

        public const string SwaAutoUpdateTimeoutMinutes = "SwaAutoUpdateTimeoutMinutes";

        public const string DevFlags = "DevFlags";

        public const string RemoteCertificateValidationPolicy = "RemoteCertificateValidationPolicy";

        public const string HideAdditionalFeatures = "HideAdditionalFeatures";
        public const string Locale = "Locale";

        /// <summary>
        /// DLUID's key is the full string "DownloadUniqueId", not the constant name.
        /// </summary>
        public const string DLUID = "DownloadUniqueId";

        public const string LogLevel = "LogLevel";

        public const string AdditionalFeatures = "AdditionalFeatures";

        public const string DownloadProgressReportingFrequencyInMilliseconds = "DownloadProgressReportingFrequencyInMilliseconds";

        public const string SimultaneousDownloadsLimit = "SimultaneousDownloadsLimit";

        public const string RegForm = "RegForm";

        public const string ResendRegistrationInfoRetriesCount = "ResendRegistrationInfoRetriesCount";

        public const string ResendRegistrationInfoScheduledTime = "ResendRegistrationInfoScheduledTime";

        /// <summary>
        /// nameof yields the identifier as a string, so this key is
        /// "DownloadAutoRetryDelayInSeconds", and renaming the constant also changes the key,
        /// unlike the literal-valued entries.
        /// </summary>
        public const string DownloadAutoRetryDelayInSeconds = nameof(DownloadAutoRetryDelayInSeconds);

        public const string PreStageOfflineOptionName = "PreStageOffline";

        public const string TimeMachine = nameof(TimeMachine);
        public const string OnlineDemoEnabled = nameof(OnlineDemoEnabled);

        public const string ProductStageNumberOverride = nameof(ProductStageNumberOverride);
        public const string AllowUpgradeFromLegacyOrion = nameof(AllowUpgradeFromLegacyOrion);

        /// <summary>
        /// LegacyMode's key is "Legacy", shorter than its constant name, while UamsToken on the
        /// next line uses nameof, so its key is "UamsToken".
        /// </summary>
        public const string LegacyMode = "Legacy";
        public const string UamsToken = nameof(UamsToken);
        public const string IsVirsecEnabledOptionName = "IsVirsecEnabled";

        /// <summary>
        /// Short alternate keys for six options, each paired by name with a constant above:
        /// NoTests, CatalogStage, ProductsToInstall, Products, Components and ProductStage.
        /// </summary>
        public static class Aliases
        {
            public const string NoTestsCommandLineOptionAlias = "nt";
            public const string CatalogStageOptionAlias = "cs";
            public const string ProductsToInstallOptionAlias = "pti";
            public const string ProductsOptionAlias = "p";
            public const string ComponentsOptionAlias = "c";

            public const string ProductStageCommandLineOptionAlias = "ps";
        }

        /// <summary>
        /// Internal, so only code in this assembly can reference this key; the leading and trailing
        /// underscores set it apart from the other keys.
        /// </summary>
        internal const string OriginalArgsOptionName = "_originalArgs_";
    }
}
