/*
 * Supplies a fixed IOptions for this resolver: the Production catalog, the RTM stage, the Upgrade
 * workflow and no dev flags. Almost every other member returns string.Empty, false or null, and
 * Products is the only property that can be set. Every value is computed in its getter, so no
 * state is shared between reads except Products.
 */
using System;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	internal class WebPuaOptions : Common.Options.IOptions
	{
		public string CatalogStage => "Production";
		/// <summary>
		/// RTM matches the only stage that WebPuaProductStageFilter allows.
		/// </summary>
		public ProductStage? ProductStage => ReleaseManagement.Model.ProductStage.Rtm;
		public InstallationWorkflow? WorkflowType => InstallationWorkflow.Upgrade;
		public DevFlags DevFlags => DevFlags.None;
		public string OipEmail => string.Empty;
		public bool IsPreFlightCheckDisabled => false;
		public bool ForceRecovery => false;
		public bool ForceDownloadInstallers => false;
		public string EnvironmentDumpPath => string.Empty;
		public string ProductsToInstall => string.Empty;
		public string ProductsToInstallFromFileName => string.Empty;
		public string LicensedProductsFromFileName => string.Empty;
		public string BrandingVersion => string.Empty;
		public string OipNumber => string.Empty;
		public string OipEndpointBaseUrl => string.Empty;
		public bool? OipOptIn => null;
		public bool ForceCancellationSurvey => false;
		public string RunAsService => string.Empty;
		public int? ServicePort => null;
		public bool PerformEnvironmentDump => false;
		public bool NoService => false;
		public bool LogBaselineTime => false;
		/// <summary>
		/// Products is the only settable member and carries no default, so it reads null until a
		/// caller assigns it.
		/// </summary>
		public string Products { get; set; }
		public string Components => string.Empty;
		public string DownloadCatalogType => string.Empty;
		public string OfflineBundleUrl => string.Empty;
		public bool Pseudolocales => false;
		public bool SelectProductsByDefault => false;
		public bool IsSilentMode => false;
		public bool IsSilentCentralizedUpgradeMode => false;
		public string ConfigFile => string.Empty;
		public string InstallPath => string.Empty;
		public bool IsAdvancedInstallMode => false;
		public bool SkipConfigurationWizardRun => false;
		public bool SkipUpdateToMaintenance => false;
		public bool ShowBuildNumbers => false;

		public bool HfMode => false;
		public string BitsURI => string.Empty;
		public string SubInstallersPath => string.Empty;
		public string OnlineExePath => string.Empty;
		public string OfflineExePath => string.Empty;
		public string ProcessExePath => string.Empty;
		public bool AutoUpdate => false;
		public string OriginalArgs => string.Empty;
		public bool IsExternal => false;
		public bool IsEval => false;
		public bool IsSoc => false;
		public string NetFlowUserPass => string.Empty;
		public string NetFlowAccountPass => string.Empty;
		/// <summary>
		/// The properties whose names end in Pass all return string.Empty.
		/// </summary>
		public string DatabaseUserPass => string.Empty;
		public string DatabaseAccountPass => string.Empty;
		public string OrionLogUserPass => string.Empty;
		public string OrionLogAccountPass => string.Empty;
		public string InstallerDbApiUrl => string.Empty;
		public string SessionId => string.Empty;
		public string MainPollerHostname => string.Empty;
		public string SkipRequirements => string.Empty;
		/// <summary>
		/// Each read creates a new, separate ValidationResult, so changes made to one instance are
		/// not seen on the next read.
		/// </summary>
		public ValidationResult ValidationResult => new ValidationResult();
		/// <summary>
		/// This is evaluated on every read, so two reads can return different times.
		/// </summary>
		public DateTime GlobalDateTime => DateTime.UtcNow;
		/// <summary>
		/// ServerType is fixed to MainPoller and is never null.
		/// </summary>
		public OrionServerType? ServerType => OrionServerType.MainPoller;
		public bool IsStandby => false;
		/// <summary>
		/// This is one of the few flags set to true; IsVirsecEnabled is the other.
		/// </summary>
		public bool DisableSwaAuthentication => true;
		public bool SkipCentralizedUpgradeBlocker => false;
		public string PluginsPath => string.Empty;
		public string WebConsoleUserName => string.Empty;
		public string WebConsolePassword => string.Empty;
		public bool LogMsiVerbose => false;
		public bool Uninstall => false;
		public bool ForcedUninstall => false;
		public bool Repair => false;
		public bool SkipOs => false;
		/// <summary>
		/// These numeric settings are constants and are not read from any configuration.
		/// </summary>
		public int SwaAutoUpdateTimeoutMinutes => 5;
		public bool SkipDotNetUpgrade => false;
		public string RemoteCertificateValidationPolicy => string.Empty;
		public bool HideAdditionalFeatures => false;
		public string Locale => string.Empty;
		public string DLUID => string.Empty;
		public string LogLevel => string.Empty;
		public string AdditionalFeatures => string.Empty;
		public int DownloadProgressReportingFrequencyInMilliseconds => 2000;
		public string RegForm => string.Empty;
		public int ResendRegistrationInfoRetriesCount => 30;
		public string ResendRegistrationInfoScheduledTime => "23:01";
		public int DownloadAutoRetryDelayInSeconds => 10;
		public bool PreStageOffline => false;
		/// <summary>
		/// TimeMachine returns DateTime.MaxValue rather than a current time.
		/// </summary>
		public DateTime TimeMachine => DateTime.MaxValue;
		public bool OnlineDemoEnabled => false;
		public int ProductStageNumberOverride => 1;
		public bool AllowUpgradeFromLegacyOrion => false;
		public bool LegacyMode => false;
		public bool IsEoc => false;
		public string UamsToken => string.Empty;
		public bool IsVirsecEnabled => true;
		public string PelnovoUrl => string.Empty;
	}
}
