/*
 * Declares the settings of the "Orion.PubSub" group as typed properties, each with a default and
 * with per-server override allowed. The values are populated through SettingsBase. A single lazily
 * created object is exposed through Instance, and the private constructor prevents any other
 * instance from being made. Consumers that use IPubSubSettings subscribe to changes through an
 * explicit event that forwards to the base SettingsChanged event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using ValteMex.Settings;

namespace ValteMex.Orion.Swis.PubSub;

[SettingGroup("Orion.PubSub")]
[ExcludeFromCodeCoverage]
internal class PubSubSettings : SettingsBase, IPubSubSettings
{
	/// <summary>
	/// With PublicationOnly, concurrent first reads may each run the constructor, but only one
	/// result is kept and returned to every caller. An exception is not cached, so a later read
	/// tries again.
	/// </summary>
	private static readonly Lazy<PubSubSettings> _instance = new Lazy<PubSubSettings>(() => new PubSubSettings(), LazyThreadSafetyMode.PublicationOnly);

	public static PubSubSettings Instance => _instance.Value;

	/// <summary>
	/// The default string uses the TimeSpan hh:mm:ss format, so "00:00:15" is fifteen seconds.
	/// </summary>
	[Setting(Description = "Amount of time to wait at service startup time for Message Bus (RabbitMQ) to be available before giving up and falling back to MSMQ/WCF", Default = "00:00:15", AllowServerOverride = true)]
	public TimeSpan MessageBusInitialConnectTimeout { get; set; }

	[Setting(Default = 1, AllowServerOverride = true)]
	public int WcfSubscriptionConcurrency { get; set; }

	[Setting(Default = 1000, AllowServerOverride = true)]
	public int WcfSubscriptionMaxSessions { get; set; }

	[Setting(Default = false, AllowServerOverride = true)]
	public bool SharedSubscriptionAsynchronous { get; set; }

	[Setting(Default = false, AllowServerOverride = true)]
	public bool SharedSubscriptionSkipOnTimeout { get; set; }

	[Setting(Default = false, AllowServerOverride = true)]
	public bool SharedSubscriptionThrowOnTimeout { get; set; }

	[Setting(Default = "00:01:00", AllowServerOverride = true)]
	public TimeSpan SharedSubscriptionSingleTimeout { get; set; }

	/// <summary>
	/// Defaults to zero, unlike the single timeout above, which defaults to one minute.
	/// </summary>
	[Setting(Default = "00:00:00", AllowServerOverride = true)]
	public TimeSpan SharedSubscriptionGeneralTimeout { get; set; }

	/// <summary>
	/// The services in ServiceRestartDependencies must be restarted before a changed value takes
	/// effect.
	/// </summary>
	[Setting(Description = "Enables PubSub Client functionality. ValteMex NetPerfMon should be restarted using desktop version of Orion Service Manager.", Default = PubSubClientConfiguration.OverMessageBus, AllowServerOverride = true, ServiceRestartDependencies = new string[]
	{
		"SWInfoServiceSvcV3", "OrionModuleEngine", "ValteMexAlertingServiceV2", "ValteMexAgent64", "ValteMexCortex", "W3SVC"
	})]
	public PubSubClientConfiguration PubSubClient { get; set; }

	/// <summary>
	/// Per its description, 0 turns buffering off. The default allows up to 10000 entries, and this
	/// setting has the same restart list as PubSubClient.
	/// </summary>
	[Setting(Description = "Define maximum capacity of buffer used in Publisher client part. Value 0 disable buffering.", Default = 10000, AllowServerOverride = true, ServiceRestartDependencies = new string[]
	{
		"SWInfoServiceSvcV3", "OrionModuleEngine", "ValteMexAlertingServiceV2", "ValteMexAgent64", "ValteMexCortex", "W3SVC"
	})]
	public int PublisherClientBufferCapacity { get; set; }

	/// <summary>
	/// The explicit implementation makes the event visible only through IPubSubSettings. Handlers
	/// are stored on the base event, so one added through the interface can be removed through
	/// either path.
	/// </summary>
	event EventHandler<SettingsChangedEventArgs> IPubSubSettings.SettingsChanged
	{
		add
		{
			base.SettingsChanged += value;
		}
		remove
		{
			base.SettingsChanged -= value;
		}
	}

	private PubSubSettings()
	{
	}
}
