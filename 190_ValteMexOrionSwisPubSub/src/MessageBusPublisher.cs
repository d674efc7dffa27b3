/*
 * Adapts several indication-reporting interfaces onto one IPublisherManager. Every public overload
 * converts its input into MessageBusNotification objects and passes either a single notification
 * or a collection to the manager. The obsolete constructor builds its own PublisherClient
 * configured for the message bus. That client takes its retry count and delay from the static
 * PublisherClient's configuration.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.MessageBus.Contract;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.PubSub.Implementation.Publisher;
using ValteMex.Orion.Swis.PubSub.Publisher;

namespace ValteMex.Orion.Swis.PubSub;

public class MessageBusPublisher : IIndicationPublisher, IIndicationReporter, IIndicationReporterPublisher
{
	private readonly IPublisherManager _publisherManager;

	/// <summary>
	/// This is the only constructor. All publishing goes through the PublisherClient created here,
	/// with the retry settings read from the shared static client when this instance is built.
	/// </summary>
	[Obsolete("use IPublisherManager or MessageBusPublisher(IPublisherManager) adapter")]
	public MessageBusPublisher(IMessageBusConnectionProvider messageBusConnectionProvider)
	{
		IPublisherServiceProvider publisherServiceProvider = new OrionPublisherProvider(new OrionPublisherConfiguration
		{
			MessagingApproach = MessagingApproach.MessageBus,
			MessageBusProvider = messageBusConnectionProvider,
			PublishRetries = PublisherClient.Static.Configuration.PublishRetries,
			PublishRetryDelay = PublisherClient.Static.Configuration.PublishRetryDelay
		});
		_publisherManager = new PublisherClient(publisherServiceProvider);
	}

	public void Publish(IList<Indication> indications)
	{
		// Collect converts each indication, and its result binds to the collection overload below,
		// so the whole batch reaches the manager in one Publish call rather than one call per
		// item.
		Publish(indications.Collect((Indication predicate) => MessageBusNotification.Convert(predicate)));
	}

	public void Publish(Indication indication)
	{
		Publish(MessageBusNotification.Convert(indication));
	}

	public void ReportIndication(IIndication indication)
	{
		Publish(MessageBusNotification.Convert(indication));
	}

	public void ReportIndications(IEnumerable<IIndication> indications)
	{
		Publish(indications.Collect((IIndication predicate) => MessageBusNotification.Convert(predicate)));
	}

	public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
	{
		// Wraps the raw type and property bags in a one-element array, which sends them through
		// the collection overload. Both PropertyBags are converted with
		// MessageBusNotification.Convert on the way.
		Publish(new MessageBusNotification[]
		{
			new MessageBusNotification
			{
				IndicationType = indicationType,
				IndicationProperties = MessageBusNotification.Convert(indicationProperties),
				SourceInstanceProperties = MessageBusNotification.Convert(sourceInstanceProperties)
			}
		});
	}

	private void Publish(MessageBusNotification notification)
	{
		_publisherManager.Publish(notification);
	}

	private void Publish(IReadOnlyCollection<MessageBusNotification> notifications)
	{
		_publisherManager.Publish(notifications);
	}
}
