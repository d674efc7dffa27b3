using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext
{
	/// <summary>
	/// Represents SuiteExecutionEngine entity
	/// </summary>
	public enum SuiteExecutionEngine
	{
		/// <summary>
		/// The DIP is running as a fresh installation, no product is installed.
		/// </summary>
		Fresh,

		/// <summary>
		/// The DIP is running on the main poller / all-in-one box.
		/// </summary>
		Main,

		/// <summary>
		/// The DIP is running on any of free pollers.
		/// </summary>
		AdditionalPoller,

		/// <summary>
		/// The DIP is running on the extra web-site.
		/// </summary>
		AdditionalWebsite,

		/// <summary>
		/// The DIP is running on the HotStandby box.
		/// </summary>
		HotStandby,

		/// <summary>
		/// The DIP is running on the free poller - Ewok or old AEM Agent.
		/// </summary>
		FreePoller,

		/// <summary>
		/// The DIP is running on the basic poller.
		/// </summary>
		Basic
	}

	/// <summary>
	/// Bit values differ from SuiteExecutionEngine (Main is 1 there and 2 here), so a plain cast
	/// does not map between them.
	/// </summary>
	[Flags]
	public enum SuiteExecutionEngineOptions
	{
		NonOrion = 1 << 0,
		Main = 1 << 1,
		AdditionalPoller = 1 << 2,
		AdditionalWebsite = 1 << 3,
		HotStandby = 1 << 4,
		FreePoller = 1 << 5,
		Basic = 1 << 6,

		AnyPoller = Main | AdditionalPoller | FreePoller,
		AnyWebSite = Main | AdditionalWebsite,
		/// <summary>
		/// AnyPoller is 38, AnyWebSite is 10 and AnyEngine is 126. NonOrion (1) lies outside
		/// AnyEngine.
		/// </summary>
		AnyEngine = AnyPoller | AnyWebSite | HotStandby | Basic,

		RunOnOrion = 1 << 7,
		RunOnAdditionalOrion = 1 << 8,
		RunOnAPE = 1 << 9,
		RunAllOnWebServer = 1 << 10,
		Latin1 = 1 << 11,
		KeyValue = 1 << 12,
		XmlFile = 1 << 13,

		ExecutedByAppServersOnly = 1 << 16,
		PrimaryRemote = 1 << 14,
		DiagnosticEngineOnly = 1 << 17,
		WmiRequired = 1 << 18,
		Scheduled = 1 << 19,
		Ondemand = 1 << 20,
		AdditionalPollerNoApolloServices = 1 << 15,
		HighAvailabilityStandby = 1 << 23,
		NetFrameworkRequired = 1 << 31,

		ConfigurationWizard = 1 << 21,
		SeverThreeOrNewer = 1 << 22,

		Primary = Main,
		MainEngineOnly = Main,
		RequiresPrimaryEngine = Main,
		OrionServer = Main,
		CurrentEngine = Main,
		Additional = AdditionalPoller,
		Web = AdditionalWebsite,
		NonDistributed = Main,
		AdditionalWebServers = AdditionalWebsite,
		RequiresAllEngines = 1 << 24,
		RequiresPolling = 1 << 25,
		NotifyOrionServerEngineStateChange = 1 << 26,
		HasMessagingConnection = 1 << 27,
		HasDBConnection = 1 << 28,

		DefaultEngine = 1 << 29,
		EmergencyEngine = 1 << 30,

		Preflight = Main,

		// No engine restriction.
		None = 0
	}
}
