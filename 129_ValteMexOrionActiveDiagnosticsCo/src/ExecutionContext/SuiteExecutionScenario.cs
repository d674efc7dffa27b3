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
	public enum SuiteExecutionScenarioOptions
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
		Install = 1 << 14,
		Manual = 1 << 15,

		// Named by NPM and SRM.
		DefaultKnowledgebaseAsset = 1 << 16,
		Measurement = 1 << 17
	}
}
