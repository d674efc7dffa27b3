/*
 * Read-only view of the installer's program options. It covers install mode flags, service
 * hosting, catalog and download settings, credentials, logging, localization and developer
 * overrides, together with a ValidationResult for the options.
 */
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Options
{
    public interface IOptions
    {
        string OipEmail { get; }
        bool IsPreFlightCheckDisabled { get; }
        bool ForceRecovery { get; }
        bool ForceDownloadInstallers { get; }
        bool IsEoc { get; }
        string EnvironmentDumpPath { get; }
        string LicensedProductsFromFileName { get; }

        string BrandingVersion { get; }
        string OipNumber { get; }
        string OipEndpointBaseUrl { get; }
        /// <summary>
        /// Nullable, so an absent choice can be told apart from an explicit false.
        /// </summary>
        bool? OipOptIn { get; }

        bool ForceCancellationSurvey { get; }

        string RunAsService { get; }
        int? ServicePort { get; }
        bool NoService { get; }
        string CatalogStage { get; }
        bool LogBaselineTime { get; }
        string DownloadCatalogType { get; }
        string OfflineBundleUrl { get; }
        bool Pseudolocales { get; }
        bool SelectProductsByDefault { get; }
        /// <summary>
        /// Nullable product stage, kept apart from CatalogStage, which is a plain string.
        /// </summary>
        ProductStage? ProductStage { get; }
        bool IsSilentMode { get; }
        bool IsSilentCentralizedUpgradeMode { get; }
        string ConfigFile { get; }
        string InstallPath { get; }
        bool IsAdvancedInstallMode { get; }
        bool SkipConfigurationWizardRun { get; }
        bool SkipUpdateToMaintenance { get; }
        bool SkipDotNetUpgrade { get; }
        bool ShowBuildNumbers { get; }
        bool HfMode { get; }
        string BitsURI { get; }
        string SubInstallersPath { get; }
        string OnlineExePath { get; }
        string OfflineExePath { get; }
        string ProcessExePath { get; }
        bool AutoUpdate { get; }
        string OriginalArgs { get; }
        bool IsExternal { get; }
        bool IsEval { get; }
        bool IsSoc { get; }
        /// <summary>
        /// Six password strings, one for each user or account credential of the database, NetFlow
        /// and OrionLog.
        /// </summary>
        string NetFlowUserPass { get; }
        string NetFlowAccountPass { get; }
        string DatabaseUserPass { get; }
        string DatabaseAccountPass { get; }
        string OrionLogUserPass { get; }
        string OrionLogAccountPass { get; }
        string InstallerDbApiUrl { get; }
        string SessionId { get; }
        string MainPollerHostname { get; }
        string SkipRequirements { get; }
        /// <summary>
        /// Nullable enum, so null is possible and is distinct from every enum member.
        /// </summary>
        InstallationWorkflow? WorkflowType { get; }
        DevFlags DevFlags { get; }

        /// <summary>
        /// The server type is nullable like WorkflowType, while IsStandby is a separate flag.
        /// </summary>
        OrionServerType? ServerType { get; }
        bool IsStandby { get; }

        /// <summary>
        /// Holds the outcome of validating these options; InvalidOptionsException can wrap such a
        /// result.
        /// </summary>
        ValidationResult ValidationResult { get; }

        bool DisableSwaAuthentication { get; }

        bool SkipCentralizedUpgradeBlocker { get; }

        string PluginsPath { get; }

        string WebConsoleUserName { get; }

        string WebConsolePassword { get; }

        bool LogMsiVerbose { get; }

        bool Uninstall { get; }

        bool ForcedUninstall { get; }

        bool Repair { get; }

        bool SkipOs { get; }

        /// <summary>
        /// Timing values carry their units in their names: minutes here, milliseconds for download
        /// progress reporting, and seconds for the download retry delay.
        /// </summary>
        int SwaAutoUpdateTimeoutMinutes { get; }

        bool HideAdditionalFeatures { get; }

        /// <summary>
        /// Locale is kept as a string; Translator takes its culture from IHostConfiguration, not
        /// from here.
        /// </summary>
        string Locale { get; }

        string DLUID { get; }

        string LogLevel { get; }

        string AdditionalFeatures { get; }

        int DownloadProgressReportingFrequencyInMilliseconds { get; }

        string RegForm { get; }

        /// <summary>
        /// Retry count and scheduled time for resending registration info, with the time kept as a
        /// string.
        /// </summary>
        int ResendRegistrationInfoRetriesCount { get; }
        string ResendRegistrationInfoScheduledTime { get; }

        int DownloadAutoRetryDelayInSeconds { get; }

        bool PreStageOffline { get; }

        System.DateTime TimeMachine { get; }

        bool OnlineDemoEnabled { get; }

        int ProductStageNumberOverride { get; }

        bool AllowUpgradeFromLegacyOrion { get; }

        bool LegacyMode { get; }

        string UamsToken { get; }

        bool IsVirsecEnabled { get; }

        string PelnovoUrl { get; }
    }
}
