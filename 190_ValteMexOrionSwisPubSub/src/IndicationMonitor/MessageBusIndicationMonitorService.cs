/*
 * Receives indications from a message bus queue and hands them to the base service's indication
 * handling. OpenSubscriptionHost opens one connection, creates the queue named by EndpointTemplate
 * if missing, and starts consuming Indication messages into MessageReceived. MessageReceived
 * converts each message's subscription id and property sets and passes them to OnIndication.
 * Dispose releases the queue before the connection that created it.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.MessageBus.Contract;
using ValteMex.MessageBus.Models;
using Indication = ValteMex.MessageBus.Models.Indication;

namespace ValteMex.Orion.Swis.PubSub.IndicationMonitor
{
	internal class MessageBusIndicationMonitorService : IndicationMonitorService
	{
		private readonly IMessageBusConnectionProvider _busConnectionProvider;

		private QueueConnection _connection;
		private MessageQueue _queue;

		public MessageBusIndicationMonitorService(IMessageBusConnectionProvider busConnectionProvider)
		{
			if (busConnectionProvider == null)
				throw new ArgumentNullException(nameof(busConnectionProvider));

			_busConnectionProvider = busConnectionProvider;
		}

		protected override string EndpointScheme => "bus";

		protected override string EndpointPortNr => string.Empty;

		public override string SubscriptionBinding => "MessageBus";

		public override string SubscriptionCredentialType => "None";

		public override string SubscriptionDataFormat => "Json";

		protected override Dictionary<Type, string> GetEndpointSet()
		{
			// Both subscriber contracts map to the same endpoint template, so they share one
			// queue.
			return new Dictionary<Type, string>
			{
				{ typeof(INotificationSubscriber), EndpointTemplate }, 
				{ typeof(IBulkNotificationSubscriber), EndpointTemplate }, 
			};
		}

		protected override void OpenSubscriptionHost()
		{
			// Returns early once a connection exists, so repeated calls never open a second
			// connection or consumer.
			if (_connection != null)
				return;

			_connection = _busConnectionProvider.OpenConnection();
			_queue = _connection.CreateQueue(EndpointTemplate, createIfMissing:true);
			_queue.BeginConsume<Indication>(EndpointTemplate, MessageReceived);
		}

		private void MessageReceived(Indication indication)
		{
			// A null SourceInstanceProperties is passed on as null rather than converted.
			OnIndication(indication.SubscriptionId.ToString(), indication.IndicationType, indication.IndicationProperties.ConvertTo<PropertyBag>(), indication.SourceInstanceProperties?.ConvertTo<PropertyBag>());
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Queue and connection are released only on explicit disposal.
			if (!disposing)
				return;

			_queue?.Dispose();
			_queue = null;
			_connection?.Dispose();
			// With the field cleared, a later OpenSubscriptionHost call would open a fresh
			// connection.
			_connection = null;
		}
	}
}
