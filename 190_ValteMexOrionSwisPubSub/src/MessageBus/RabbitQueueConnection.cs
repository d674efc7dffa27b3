using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.Swis.PubSub.MessageBus;

/// <summary>
/// A message-bus connection over RabbitMQ (AMQP): each queue is a named RabbitMQ queue on the
/// default exchange, messages are JSON.
/// </summary>
internal sealed class RabbitQueueConnection : QueueConnection
{
	private readonly IConnection _connection;

	public RabbitQueueConnection(IReadOnlyCollection<string> hosts, int port, string userName, string password)
	{
		if (hosts == null || hosts.Count == 0)
			throw new InvalidOperationException("No message bus host is known.");

		var factory = new ConnectionFactory { UserName = userName, Password = password, AutomaticRecoveryEnabled = true };
		_connection = Wait(factory.CreateConnectionAsync(hosts.Select(h => new AmqpTcpEndpoint(h, port)).ToList()));
	}

	public override bool IsAlive => _connection.IsOpen;

	public override MessageQueue CreateQueue(string name, bool durable)
	{
		return CreateQueue(name, new MessageQueueOptions { Durable = durable });
	}

	public override MessageQueue CreateQueue(string name, bool durable, TimeSpan throwIfNotConnectedInTime)
	{
		var deadline = DateTime.UtcNow + throwIfNotConnectedInTime;
		while (!IsAlive)
		{
			if (DateTime.UtcNow >= deadline)
				throw new TimeoutException($"The message bus connection was not open within {throwIfNotConnectedInTime}.");
			Thread.Sleep(100);
		}
		return CreateQueue(name, durable);
	}

	public override MessageQueue CreateQueue(string name, MessageQueueOptions options)
	{
		IChannel channel = Wait(_connection.CreateChannelAsync(new CreateChannelOptions(PublisherConfirms, PublisherConfirms)));
		var arguments = new Dictionary<string, object>();
		// A zero lifetime, as an unset subscriber configuration gives, means no expiry (as the subscription record reads it).
		if (options.MessageTimeToLive > TimeSpan.Zero)
			arguments["x-message-ttl"] = (int)options.MessageTimeToLive.Value.TotalMilliseconds;
		Wait(channel.QueueDeclareAsync(name, options.Durable, false, false, arguments));
		if (PrefetchCount > 0)
			Wait(channel.BasicQosAsync(0, (ushort)PrefetchCount, false));
		return new RabbitMessageQueue(this, channel, name);
	}

	public override void DeleteQueue(string queueName, bool ifUnused = false, bool ifEmpty = false)
	{
		using (IChannel channel = Wait(_connection.CreateChannelAsync()))
			Wait(channel.QueueDeleteAsync(queueName, ifUnused, ifEmpty));
	}

	public override bool IsQueueMissing(string queueName)
	{
		try
		{
			using (IChannel channel = Wait(_connection.CreateChannelAsync()))
				Wait(channel.QueueDeclarePassiveAsync(queueName));
			return false;
		}
		catch (OperationInterruptedException)
		{
			return true;
		}
	}

	public override void Dispose()
	{
		_connection.Dispose();
	}

	internal static T Wait<T>(Task<T> task) => task.ConfigureAwait(false).GetAwaiter().GetResult();

	internal static void Wait(Task task) => task.ConfigureAwait(false).GetAwaiter().GetResult();

	internal static void Wait<T>(ValueTask<T> task) => task.AsTask().ConfigureAwait(false).GetAwaiter().GetResult();

	internal static void Wait(ValueTask task) => task.AsTask().ConfigureAwait(false).GetAwaiter().GetResult();
}

/// <summary>
/// One channel on a RabbitMQ queue: publishes to it and runs its consumers.
/// </summary>
internal sealed class RabbitMessageQueue : MessageQueue
{
	private readonly IChannel _channel;
	private readonly string _name;

	public RabbitMessageQueue(QueueConnection connection, IChannel channel, string name)
		: base(connection)
	{
		_channel = channel;
		_name = name;
	}

	public override async Task<bool> PublishAsync<T>(T obj, CancellationToken cancel)
	{
		var properties = new BasicProperties
		{
			ContentType = "application/json",
			Type = typeof(T).FullName,
			Persistent = Connection.PersistMessages
		};
		byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
		await _channel.BasicPublishAsync(string.Empty, _name, false, properties, body, cancel).ConfigureAwait(false);
		return true;
	}

	/// <summary>
	/// The message is acknowledged once the callback's task has completed.
	/// </summary>
	public override void BeginConsume<T>(string subscriptionId, Func<T, Task> messageReceived)
	{
		Consume(subscriptionId, false, async (ulong tag, T message) =>
		{
			await messageReceived(message).ConfigureAwait(false);
			await _channel.BasicAckAsync(tag, false).ConfigureAwait(false);
		});
	}

	/// <summary>
	/// The message is acknowledged on delivery, before the callback runs.
	/// </summary>
	public override void BeginConsume<T>(string subscriptionId, Action<T> messageReceived)
	{
		Consume(subscriptionId, true, (ulong tag, T message) =>
		{
			messageReceived(message);
			return Task.CompletedTask;
		});
	}

	private void Consume<T>(string consumerTag, bool autoAck, Func<ulong, T, Task> handle)
	{
		var consumer = new AsyncEventingBasicConsumer(_channel);
		consumer.ReceivedAsync += (sender, delivery) =>
			handle(delivery.DeliveryTag, JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(delivery.Body.ToArray())));
		RabbitQueueConnection.Wait(_channel.BasicConsumeAsync(_name, autoAck, consumerTag, consumer));
	}

	public override void EndConsume(string topic)
	{
		RabbitQueueConnection.Wait(_channel.BasicCancelAsync(topic));
	}

	/// <summary>
	/// No caller in the product makes request/response calls over the bus.
	/// </summary>
	public override TResponse Request<TRequest, TResponse>(TRequest obj)
	{
		throw new NotSupportedException("Request/response calls are not made over this message bus.");
	}

	public override void Respond<TRequest, TResponse>(Func<TRequest, TResponse> obj)
	{
		throw new NotSupportedException("Request/response calls are not made over this message bus.");
	}

	public override void Dispose()
	{
		_channel.Dispose();
	}
}
