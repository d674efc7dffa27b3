/*
 * Publishes notifications by converting them to information-service indications and sending them
 * through an indication publisher that is created on first use. When sending a batch fails with
 * one particular queue error, the batch is split in half and each half is sent again recursively.
 * The async methods run synchronously and return an already completed task. Disposal releases the
 * created publisher if it is disposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Common.Threading;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public class InformationServicePublisher : IPublisherService
    {
        private static readonly Log _log = new Log();

        private readonly LazyWithoutExceptionCache<IIndicationPublisher> _indicationPublisher;

        /// <summary>
        /// Set when the publisher is created so DisposeManaged can release it; it stays null if the
        /// publisher is not disposable or was never created.
        /// </summary>
        private volatile IDisposable _disposablePublisher;

        protected IIndicationPublisherCreator IndicationPublisherCreator { get; }

        protected internal InformationServicePublisher(IIndicationPublisherCreator publisherCreator)
        {
            IndicationPublisherCreator = publisherCreator ?? throw new ArgumentNullException(nameof(publisherCreator));

            _indicationPublisher =
                new LazyWithoutExceptionCache<IIndicationPublisher>(CreatePublisher);
        }

        protected virtual IIndicationPublisher CreatePublisher()
        {
            IIndicationPublisher publisher = IndicationPublisherCreator.Create();

            _disposablePublisher = publisher as IDisposable;

            return publisher;
        }

        protected virtual void PublishIndications(IList<Indication> indications)
        {
            int indicationsNumber = indications.Count;

            try
            {
                _indicationPublisher.Value.Publish(indications);
            }
            catch (MsmqException ex) when (ex.ErrorCode == -1072824226 && indicationsNumber > 1)
            {
                _log.WarnFormat("Publish {0} indications: {1}", indicationsNumber, ex);

                // The first half gets the rounded-down half: 5 indications split into 2 and 3, and
                // if the 3 fail again they split into 1 and 2.
                int takeCount = indicationsNumber / 2;
                var part1 = System.Linq.Enumerable.Take(indications, takeCount).ToList();
                var part2 = System.Linq.Enumerable.Skip(indications, part1.Count).ToList();

                PublishIndications(part1);
                PublishIndications(part2);
            }
        }

        public virtual void Publish(INotification notification)
        {
            PublishIndications(new[] { SwisContractNotification.Convert(notification) });
        }

        public virtual void Publish(IReadOnlyCollection<INotification> notifications)
        {
            PublishIndications(SwisContractNotification.Convert(notifications));
        }

        public virtual Task PublishAsync(INotification notification, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();

            Publish(notification);

            return Task.CompletedTask;
        }

        public virtual Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();

            Publish(notifications);

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            DisposeManaged();
        }

        protected virtual void DisposeManaged()
        {
            // A using statement on a null reference disposes nothing, so nothing happens here when
            // no disposable publisher was created.
            using (_disposablePublisher)
            {
                _disposablePublisher = null;
            }
        }
    }
}
