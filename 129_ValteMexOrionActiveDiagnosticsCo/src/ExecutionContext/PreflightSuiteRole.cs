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

		// Roles that the suite parts name (DPA, ToolsetWeb, WPM).
		UIInstallerPreRequisite,
		WPM_VerifyWcfActivation,
		WPM_VerifyNetFx35,
		DefinitionsTest,
		Check,

		// Named by the engine (141) and its suites.
		StopExecutionOnError,
		StopExecutionOnSkip,
		FocusServer,
		AnyServer,
		OrionCoreServer,
		PrimaryTest,
		PreflightRelevant,
		StatusGathering,
		Main,

		// Named by 015's suites.
		Engine,
		Manual,
		Primary,
		Secondary,
		Upgrade,
		SafeFix,
		RestartAppServer,
		RemoteCollector,
		DisableAppServer,

		// Severities the tool (021) sorts its issues by.
		Preflight,
		DependencyPreflight,

		// Named by the engine's IIS suite (141).
		ProductLevel,

		// Named by the engine's agent suite (141).
		PreDatabaseChanges,

		// Named by the engine's local-system suite (141).
		AgentManagement,
		WMI,

		// Named by the engine's locales suite (141).
		RunIfSelected,

		// Named by the engine's poller-and-website suite (141).
		OrionServer,
		OrionServerUpgrade
	}
}
