using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System;
using ValteMex.Settings;

namespace ValteMex.Orion.Swis.PubSub.MessageBus;

/// <summary>
/// The account and port that the message-bus connection provider opens its RabbitMQ connections
/// with; the hosts come from the message-bus topology.
/// </summary>
[SettingGroup("Orion.MessageBus")]
[ExcludeFromCodeCoverage]
internal class MessageBusSettings : SettingsBase
{
	private static readonly Lazy<MessageBusSettings> _instance = new Lazy<MessageBusSettings>(() => new MessageBusSettings(), LazyThreadSafetyMode.PublicationOnly);

	public static MessageBusSettings Instance => _instance.Value;

	[Setting(Description = "Message Bus (RabbitMQ) user name", Default = "guest", AllowServerOverride = true)]
	public string UserName { get; set; }

	[Setting(Description = "Message Bus (RabbitMQ) password", Default = "guest", AllowServerOverride = true)]
	public string Password { get; set; }

	[Setting(Description = "Message Bus (RabbitMQ) AMQP port", Default = 5672, AllowServerOverride = true)]
	public int Port { get; set; }

	private MessageBusSettings()
	{
	}
}
