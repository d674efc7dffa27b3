/*
 * Exposes a bounded buffer as a publisher, so publishing only queues notifications for whatever
 * consumer drains the buffer, blocking or awaiting while the buffer is full. Every call is tied to
 * the cancellation token given at construction, and the async overloads also honour the caller's
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public sealed class BufferedPublisherLease : IPublisherService
    {
        private readonly CancellationToken m_canceler;
        private readonly BoundedBuffer<INotification> m_buffer;

        internal BufferedPublisherLease(BoundedBuffer<INotification> buffer, CancellationToken canceler)
        {
            m_buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            m_canceler = canceler;
        }

        public void Publish(INotification notification)
        {
            m_buffer.Enqueue(notification, m_canceler);
        }

        public void Publish(IReadOnlyCollection<INotification> notifications)
        {
            m_buffer.Enqueue(notifications, m_canceler);
        }

        public async Task PublishAsync(INotification notification, CancellationToken cancel)
        {
            // The linked source ends a wait on a full buffer when either the lease's token or the
            // caller's token is cancelled, and it is disposed once the enqueue finishes.
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(m_canceler, cancel))
            {
                await m_buffer.EnqueueAsync(notification, linked.Token).ConfigureAwait(false);
            }
        }

        public async Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel)
        {
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(m_canceler, cancel))
            {
                await m_buffer.EnqueueAsync(notifications, linked.Token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The buffer is passed in rather than created here, and disposing the lease leaves it
        /// untouched.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
