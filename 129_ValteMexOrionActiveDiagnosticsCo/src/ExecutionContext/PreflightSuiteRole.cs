namespace ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext
{
	/// <summary>
	/// Defines the role of the preflight suite indicating how its execution will influence the upgrade project.
	/// </summary>
	public enum PreflightSuiteRole
	{
		/// <summary>
		/// Run no matter the results.
		/// All gathered data is made available for upgrade phases.
		/// </summary>
		Telemetry,

		/// <summary>
		/// Run no matter the results.
		/// If any warning diagnostics are triggered, a confirmation with the user is required to continue upgrade.
		/// </summary>
		UserWarning,

		/// <summary>
		/// Run no matter the results.
		/// If any failure diagnostics are triggered, the upgrade project will not be allowed to continue.
		/// </summary>
		Showstopper,

		/// <summary>
		/// Prompts user's confirmation and run no matter the results.
		/// All gathered data is made available for upgrade phases.
		/// </summary>
		Confirmation,

		UIInstallerPreRequisite,
		WPM_VerifyWcfActivation,
		WPM_VerifyNetFx35,
		DefinitionsTest,
		Check,

		StopExecutionOnError,
		StopExecutionOnSkip,
		FocusServer,
		AnyServer,
		OrionCoreServer,
		PrimaryTest,
		PreflightRelevant,
		StatusGathering,
		Main,

		Engine,
		Manual,
		Primary,
		Secondary,
		Upgrade,
		SafeFix,
		RestartAppServer,
		RemoteCollector,
		DisableAppServer,

		// Severities the tool sorts its issues by.
		Preflight,
		DependencyPreflight,

		ProductLevel,
		PreDatabaseChanges,
		AgentManagement,
		WMI,
		RunIfSelected,
		OrionServer,
		OrionServerUpgrade
	}
}
