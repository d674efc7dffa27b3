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

		None = 33,

		// Options that the suite parts name (NCM, Alerts, DPA, ToolsetWeb, WPM).
		RunOnAllNodes = 1 << 6,
		RunOnConfigWizard = 1 << 7,
		RunOnPrimaryNode = 1 << 8,
		RunOnAdditionalPollingEngine = 1 << 9,
		RunOnPollers = 1 << 10,
		RunViaAlWaysOn = 1 << 11,
		Scheduled = 1 << 12,
		Demand = 1 << 13,
		Manual = 1 << 15,

		// Named by NPM and SRM.
		DefaultKnowledgebaseAsset = 1 << 16,
		Measurement = 1 << 17,

		// Named by the engine (141) and its suites.
		Remote = 1 << 18,
		Client = 1 << 19,
		High_HA_Pooling_Configured_Would_Not_Solve_It_OR_Do_People_CareAboudA_SW_Services_Failing_Because_Installation_On_TOO_Slow_Storage = 1 << 20,
		Low_HA_Pooling_Configured_Would_Solve_It = 1 << 21,
		LocalPostInstallAndUpgrade = 1 << 22,

		// Named by NTA.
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

		// Named by the suites of 015 and 127.
		Standalone = 1L << 48,
		Migration = 1L << 49,

		// Named by 015's suites only (no scenario reads them); past the 64th bit the last names combine two before them.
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

		// Named by the engine's legacy-reports and IIS suites (141); no scenario reads them either.
		Web = AgentPollNow | PollerDependancyRepair,
		OnSilentMachine = ServerApp | PollerDependancyRepair,
		OnProblemOrSper = AgentPollNow | DemoMode,
		OnBasicBackupOrHigher = ServerApp | DemoMode,
		// The agent suite's (141).
		PostUpgrade = ConfigurationChecks | DemoMode,
		ShortContext = PollerDependancyRepair | DemoMode,
		// The local-system suite's (141); its run by the tool is the tool's scenario, Common.
		Postflight = AgentPollNow | Network,
		Polling = ServerApp | Network,
		ToolsExecution = Common,
		// The locales suite's (141).
		ForegroundTest = ConfigurationChecks | Network,
		ExecuteAsPreflight = PollerDependancyRepair | Network,
		NpmWizardRun = DemoMode | Network,
		// The poller-and-website suite's (141).
		NewServer = AgentPollNow | CurrentServer,

		// Named by OLM (064): its normal on-demand run, its pre-installation checks and the health-page (OHP) host.
		OnMyEnvironmentNormal = Common,
		PreInstallationConfiguration = UpgradeFresh,
		OHPHost = OrionHealthPage,

		// The product's other names of two scenarios: the engine's copies of 015's checks name New as
		// Install and Default as ALL, and 095 creates its "Fresh Installation" contract as CreateForInstall.
		Install = Fresh,
		ALL = All
	}
}
