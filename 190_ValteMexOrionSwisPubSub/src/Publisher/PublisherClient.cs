/*
 * Adapts a publisher manager to the indication publisher interface by turning each indication into
 * a notification and handing the whole batch on. Conversion is deferred: when the incoming list is
 * a collection, a read-only adapter converts elements as they are enumerated instead of copying
 * them up front. Which notification type an indication becomes depends on the messaging approach
 * in the shared publisher client configuration, read at conversion time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Common.Threading;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.PubSub.Implementation.Publisher;
using IPublisherConfiguration = ValteMex.Orion.PubSub.Implementation.Publisher.IPublisherConfiguration;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    internal sealed class PublisherClientAdapter : IIndicationPublisher
    {
        private readonly IPublisherManager _publisherManager;

        internal PublisherClientAdapter(IPublisherManager publisherManager)
        {
            _publisherManager = publisherManager ?? throw new ArgumentNullException(nameof(publisherManager));
        }

        public void Publish(IList<Indication> indications)
        {
            _publisherManager.Publish(PublisherClientConverter.Collect<INotification, Indication>(indications, Convert));
        }

        public static INotification Convert(Indication indication)
        {
            // An indication that already implements INotification is passed through unchanged,
            // with no conversion.
            if (indication is INotification notification)
            {
                return notification;
            }

            // Wcf yields a contract notification; every other approach yields a message bus
            // notification.
            switch (PublisherClient.Static.Configuration.MessagingApproach)
            {
                case MessagingApproach.Wcf:
                    return SwisContractNotification.Convert(indication);
                default:
                    return MessageBusNotification.Convert(indication);
            }
        }
    }

    internal static class PublisherClientConverter
    {
        public static IReadOnlyCollection<T> Collect<T, S>(this IEnumerable<S> enumerable, Func<S, T> convert)
        {
            // ICollection is tested first, so a List matches here; only sources with neither
            // interface are converted eagerly into a new list.
            if (enumerable is ICollection<S> collection)
            {
                return new ReadOnlyAdapter<T, S>(collection, convert);
            }

            if (enumerable is IReadOnlyCollection<S> readOnlyCollection)
            {
                return new ReadOnlyAdapter<T, S>(readOnlyCollection, convert);
            }

            return enumerable.Select(convert).ToList();
        }

        public sealed class ReadOnlyAdapter<T, S> : IReadOnlyCollection<T>
        {
            private readonly Func<S, T> _convert;
            private readonly IEnumerable<S> _source;

            /// <summary>
            /// Fixed at construction from the source's count and never updated.
            /// </summary>
            public int Count { get; }

            private ReadOnlyAdapter(int count, IEnumerable<S> source, Func<S, T> convert)
            {
                // A negative count from a source is rejected here; zero is allowed and gives an
                // empty sequence.
                Count = count > -1 ? count : ThrowCountError(count);
                _source = source ?? throw new ArgumentNullException(nameof(source));
                _convert = convert ?? throw new ArgumentNullException(nameof(convert));
            }

            public ReadOnlyAdapter(ICollection<S> source, Func<S, T> convert)
                : this(source.Count, source, convert)
            {
            }

            public ReadOnlyAdapter(IReadOnlyCollection<S> source, Func<S, T> convert)
                : this(source.Count, source, convert)
            {
            }

            private static int ThrowCountError(int count)
            {
                throw new ArgumentOutOfRangeException(nameof(count), count, "Count must be positive or zero");
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Each enumeration converts the source again, so convert runs once per element per
            /// pass and the results reflect the source's current contents.
            /// </summary>
            public IEnumerator<T> GetEnumerator()
            {
                int count = 0;
                foreach (S element in _source)
                {
                    // Stops after Count elements even if the source has grown: with Count 3 and a
                    // fourth element added later, only three are yielded, while a shrunk source
                    // yields fewer.
                    if (++count > Count)
                    {
                        yield break;
                    }
                    yield return _convert(element);
                }
            }
        }
    }
}
