/*
 * Creates indication publishers by calling a supplied factory on every Create call. The
 * parameterless constructor uses a factory that opens a publisher proxy to the main host.
 */
using System;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public class InformationServicePublisherCreator : IIndicationPublisherCreator
    {
        private readonly Func<IIndicationPublisher> _publisherFactory;

        public InformationServicePublisherCreator()
            : this(CreatePublisherProxy)
        {
        }

        public InformationServicePublisherCreator(Func<IIndicationPublisher> publisherFactory)
        {
            _publisherFactory = publisherFactory ?? throw new ArgumentNullException(nameof(publisherFactory));
        }

        /// <summary>
        /// Nothing is cached: each call runs the factory again and returns a new publisher.
        /// </summary>
        public virtual IIndicationPublisher Create()
        {
            return _publisherFactory();
        }

        private static IndicationPublisherProxy CreatePublisherProxy()
        {
            return InformationServiceConnectionProvider.CreatePublisherToMainHostV3();
        }
    }
}
