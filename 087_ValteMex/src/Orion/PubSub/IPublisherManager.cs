/*
 * Contract for publishing notifications one at a time or as a read-only batch, in blocking and
 * task-returning forms; the async forms take an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Orion.PubSub
{
    public interface IPublisherManager
    {
        void Publish(INotification notification);

        void Publish(IReadOnlyCollection<INotification> notifications);

        Task PublishAsync(INotification notification, CancellationToken cancel = default);

        Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel = default);
    }
}
