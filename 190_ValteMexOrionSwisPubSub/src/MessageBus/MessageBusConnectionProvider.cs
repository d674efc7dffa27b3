using System;
using ValteMex.Logging;
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.Swis.PubSub.MessageBus;

/// <summary>
/// Opens RabbitMQ connections to the message-bus hosts that the topology provider names, with the
/// account of the message-bus settings.
/// </summary>
public class MessageBusConnectionProvider : IMessageBusConnectionProvider, IDisposable
{
	private static readonly Log _log = new Log();

	private readonly IMessageBusTopologyProvider _topologyProvider;
	private readonly string _userName;
	private readonly string _password;
	private readonly int _port;

	public MessageBusConnectionProvider()
		: this(new MessageBusTopologyProvider(), MessageBusSettings.Instance.UserName, MessageBusSettings.Instance.Password, MessageBusSettings.Instance.Port)
	{
	}

	public MessageBusConnectionProvider(IMessageBusTopologyProvider topologyProvider, string userName, string password, int port)
	{
		_topologyProvider = topologyProvider ?? throw new ArgumentNullException(nameof(topologyProvider));
		_userName = userName;
		_password = password;
		_port = port;
	}

	public QueueConnection OpenConnection()
	{
		return new RabbitQueueConnection(_topologyProvider.GetHostAddresses(), _port, _userName, _password);
	}

	public bool CanConnectToMessageBus()
	{
		try
		{
			using (QueueConnection connection = OpenConnection())
			{
				return connection.IsAlive;
			}
		}
		catch (Exception ex)
		{
			_log.Warn("Message bus is not reachable.", ex);
			return false;
		}
	}

	public void Dispose()
	{
		(_topologyProvider as IDisposable)?.Dispose();
	}
}
