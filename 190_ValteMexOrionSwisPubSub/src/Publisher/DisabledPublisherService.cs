/*
 * Implements a publisher that delivers nothing and only writes each call's notifications to the
 * debug log, shared through a single static instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    internal class DisabledPublisherService : IPublisherService
    {
        private static readonly Log _log = new Log();
        public static readonly IPublisherService Instance = new DisabledPublisherService();

        public void Publish(INotification notification)
        {
            _log.DebugFormat("Publish {0}", notification);
        }

        public void Publish(IReadOnlyCollection<INotification> notifications)
        {
            // A batch is logged as one message, with each notification's text on its own line.
            _log.DebugFormat("Publish {0}", string.Join("\r\n", notifications));
        }

        public Task PublishAsync(INotification notification, CancellationToken cancel)
        {
            // Cancellation is checked only before logging, and the returned task is already
            // complete.
            cancel.ThrowIfCancellationRequested();
            _log.DebugFormat("PublishAsync {0}", notification);
            return Task.CompletedTask;
        }

        public Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            _log.DebugFormat("PublishAsync {0}", string.Join("\r\n", notifications));
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            GC.KeepAlive(this);
        }
    }
}
