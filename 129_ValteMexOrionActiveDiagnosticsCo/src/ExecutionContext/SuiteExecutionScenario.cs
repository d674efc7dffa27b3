using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext
{
	/// <summary>
	/// Represents SuiteExecutionScenario entity
	/// </summary>
	public enum SuiteExecutionScenario
	{
		/// <summary>
		/// The DIP was not executed as part of the Orion Upgrade Advisor.
		/// </summary>
		Common,

		/// <summary>
		/// The DIP was executed as part of the Orion Upgrade Advisor.
		/// </summary>
		Upgrade,

		/// <summary>
		/// The DIP was executed as part of the Orion Installer (fresh install).
		/// </summary>
		Fresh,

		/// <summary>
		/// The DIP was executed to try to solve issue with execution.
		/// </summary>
		Maintenance,

		/// <summary>
		/// The DIP was executed as part of the Orion Health Page.
		/// </summary>
		OrionHealthPage,

		/// <summary>
		/// The DIP was executed as part of the Orion Topology Diagnostics Page.
		/// </summary>
		OrionTopologyDiagnosticsPage
	}

	/// <summary>
	/// Options of SuiteExecutionScenario entity.
	/// </summary>
	[Flags]
	public enum SuiteExecutionScenarioOptions : long
	{
		/// <summary>
		/// Bit values differ from SuiteExecutionScenario (Upgrade is 1 there and 2 here), so a
		/// plain cast does not map between them.
		/// </summary>
		Common = 1 << 0,
		Upgrade = 1 << 1,
		Fresh = 1 << 2,
		Maintenance = 1 << 3,
		OrionHealthPage = 1 << 4,

		CommonUpgrade = Common | Upgrade,
		UpgradeFresh = Upgrade | Fresh,
		CommonMaintenance = Common | Maintenance,
		CommonUpgradeFresh = Common | Upgrade | Fresh,
		CommonUpgradeMaintenance = Common | Upgrade | Maintenance,
		/// <summary>
		/// Combined names list their members in bit order, e.g. CommonUpgradeOhp is 1 + 2 + 16 =
		/// 19.
		/// </summary>
		CommonOhp = Common | OrionHealthPage,
		CommonUpgradeOhp = Common | Upgrade | OrionHealthPage,
		CommonMaintenanceOhp = Common | Maintenance | OrionHealthPage,
		CommonUpgradeMaintenanceOhp = Common | Upgrade | Maintenance | OrionHealthPage,

		/// <summary>
		/// All is 31 and excludes OrionTopologyDiagnosticsPage (32), which is declared after it.
		/// </summary>
		All = Common | Upgrade | Fresh | Maintenance | OrionHealthPage,
		OrionTopologyDiagnosticsPage = 1 << 5,

		None = 0,

		RunOnAllNodes = 1 << 6,
		RunOnConfigWizard = 1 << 7,
		RunOnPrimaryNode = 1 << 8,
		RunOnAdditionalPollingEngine = 1 << 9,
		RunOnPollers = 1 << 10,
		RunViaAlWaysOn = 1 << 11,
		Scheduled = 1 << 12,
		Demand = 1 << 13,
		Manual = 1 << 15,

		DefaultKnowledgebaseAsset = 1 << 16,
		Measurement = 1 << 17,

		Remote = 1 << 18,
		Client = 1 << 19,
		High_HA_Pooling_Configured_Would_Not_Solve_It_OR_Do_People_CareAboudA_SW_Services_Failing_Because_Installation_On_TOO_Slow_Storage = 1 << 20,
		Low_HA_Pooling_Configured_Would_Solve_It = 1 << 21,
		LocalPostInstallAndUpgrade = 1 << 22,

		UseConfigureInformation = 1 << 14,
		TurnOnAllDiagnsotics = 1 << 28,
		RemotePostInstallAndUpgrade = 1 << 23,
		Windows = 1 << 24,
		OnPolling = 1 << 25,
		OnOrionServer = 1 << 26,
		Preflight = 1 << 27,
		Troubleshooting = 1 << 29,
		PreUpgradeChecksStandalone = 1 << 30,
		VersionUpgrade = 1L << 31,
		Server = 1L << 32,
		UI = 1L << 33,
		Console = 1L << 34,
		UpgradeNPM = 1L << 35,
		OnDemandLocal = 1L << 36,
		OnLoginLocalScanForIssues = 1L << 37,
		OnLoginLocal = 1L << 38,
		RunOnAppServers = 1L << 39,
		AllNodesOrion = 1L << 40,
		AllServerTypes = 1L << 41,
		UpgradeInstall = 1L << 42,
		ActiveDiagnostics = 1L << 43,
		OnDemandClientScanForIssues = 1L << 44,

		Standalone = 1L << 48,
		Migration = 1L << 49,

		AgentPollNow = 1L << 45,
		ServerApp = 1L << 46,
		ConfigurationChecks = 1L << 47,
		PollerDependancyRepair = 1L << 50,
		DemoMode = 1L << 51,
		Network = 1L << 52,
		CurrentServer = 1L << 53,
		Primary = 1L << 54,
		Secondary = 1L << 55,
		Additional = 1L << 56,
		Prime = 1L << 57,
		EnableAutomaticTrigger = 1L << 58,
		Services = 1L << 59,
		SuiteForApiMigration = 1L << 60,
		BusinessLayer = 1L << 61,
		MessageAttributes = 1L << 62,
		PreManage = 1L << 63,
		PreUpgrade = AgentPollNow | ServerApp,
		Unmanage = AgentPollNow | ConfigurationChecks,
		UnmanageDelete = ServerApp | ConfigurationChecks,
		ValteMex = ConfigurationChecks | PollerDependancyRepair,

		Web = AgentPollNow | PollerDependancyRepair,
		OnSilentMachine = ServerApp | PollerDependancyRepair,
		OnProblemOrSper = AgentPollNow | DemoMode,
		OnBasicBackupOrHigher = ServerApp | DemoMode,
		PostUpgrade = ConfigurationChecks | DemoMode,
		ShortContext = PollerDependancyRepair | DemoMode,
		Postflight = AgentPollNow | Network,
		Polling = ServerApp | Network,
		ToolsExecution = Common,
		ForegroundTest = ConfigurationChecks | Network,
		ExecuteAsPreflight = PollerDependancyRepair | Network,
		NpmWizardRun = DemoMode | Network,
		NewServer = AgentPollNow | CurrentServer,

		// The normal on-demand run, the pre-installation checks and the health-page (OHP) host.
		OnMyEnvironmentNormal = Common,
		PreInstallationConfiguration = UpgradeFresh,
		OHPHost = OrionHealthPage,

		Install = Fresh,
		ALL = All
	}
}
