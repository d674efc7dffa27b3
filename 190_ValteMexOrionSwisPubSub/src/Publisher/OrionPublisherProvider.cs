/*
 * Hands each caller a disabled publisher, a buffered lease, or the base provider's lease, and
 * creates either a WCF publisher or the base publisher on demand. When the configured buffer
 * capacity is nonzero, the constructor starts a background loop that drains the buffer in batches
 * and sends each batch through a lease from the base provider. Every stage watches the
 * configuration's cancellation token. The cancellation callback waits briefly for that loop and
 * then hands off to the base.
 */
using System;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.PubSub.Implementation.Publisher;


namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public class OrionPublisherProvider : PublisherServiceProvider
    {
        private static readonly Logging.Log _log = new Logging.Log();

        /// <summary>
        /// Background drain loop. It stays null when buffering is off, which the cancellation
        /// callback checks before waiting.
        /// </summary>
        private readonly System.Threading.Tasks.Task m_process;
        private readonly BoundedBuffer<INotification> m_buffer;
        private readonly bool m_buffer_enabled;


        public IOrionPublisherConfiguration Configuration { get; }
        protected internal OrionPublisherInternalControl Control { get; }


        protected internal OrionPublisherProvider(IOrionPublisherConfiguration config)
            : this(config, null)
        {
        }
        protected internal OrionPublisherProvider(IOrionPublisherConfiguration config, OrionPublisherInternalControl control)
            : base(config)
        {
            Configuration = config ?? throw new ArgumentNullException(nameof(config));
            Control = control ?? new OrionPublisherInternalControl();
            // Any nonzero capacity turns buffering on. With zero, m_buffer and m_process stay
            // null, and the flag keeps GetPublisherLease off the buffered path.
            m_buffer_enabled = (config.BufferCapacity != 0);

            if (m_buffer_enabled)
            {
                m_buffer = new BoundedBuffer<INotification>(config.BufferCapacity);
                // Started only after m_buffer is assigned, because the loop dequeues from it.
                m_process = PublishBufferedNotificationsAsync();
            }
        }


        private async System.Threading.Tasks.Task PublishBufferedNotificationsAsync()
        {
            // Yielding first returns control to the constructor at once, so the loop never runs
            // synchronously inside construction.
            await System.Threading.Tasks.Task.Yield();
            while (!this.Configuration.Canceller.IsCancellationRequested)
            {
                // Reset on each pass, so a failure inside DequeueAsync logs zero lost
                // notifications rather than the previous batch's count.
                int notificationCount = 0;
                try
                {

                    var notifications = await m_buffer.DequeueAsync(this.Configuration.Canceller).ConfigureAwait(false);
                    notificationCount = notifications.Count;
                    // Calls the base lease, not the override, so the batch reaches a real
                    // publisher instead of going back into the buffer through a
                    // BufferedPublisherLease.
                    using (IPublisherService serviceLease = base.GetPublisherLease())
                    {
                        await serviceLease.PublishAsync(notifications, this.Configuration.Canceller).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including cancellation during the dequeue, is logged and
                    // swallowed. The loop then rechecks the token, so only cancellation ends it.
                    _log.ErrorFormat("PublishAsync Lost {0} Notifications: {1}", notificationCount, ex);
                }
            }
        }


        #region PublisherServiceProvider


        /// <summary>
        /// The disabled flag takes priority over buffering, so disabling also bypasses the buffer.
        /// </summary>
        protected override IPublisherService GetPublisherLease()
        {
            if (Control.InternalPublisherDisabled)
            {
                return DisabledPublisherService.Instance;
            }
            else if (m_buffer_enabled)
            {
                return new BufferedPublisherLease(m_buffer, this.Configuration.Canceller);
            }
            else
            {
                return base.GetPublisherLease();
            }
        }


        protected override IPublisherService GetPublisherInternal()
        {
            if (Control.InternalPublisherDisabled)
            {
                return DisabledPublisherService.Instance;
            }
            else
            {
                return base.GetPublisherInternal();
            }
        }


        protected override IPublisherService CreatePublisherService()
        {
            using (_log.Block($"Create {Configuration.MessagingApproach:F}"))
            {
                switch (Configuration.MessagingApproach)
                {
                    case MessagingApproach.Wcf:
                        return new InformationServicePublisher(Configuration.IndicationPublisherCreator);
                    case MessagingApproach.MessageBus:
                    // Unknown approaches fall back to the base publisher, the same as MessageBus.
                    default:
                        return base.CreatePublisherService();
                }
            }
        }


        /// <summary>
        /// The base decision can veto with false before the type checks run. In a switch on type
        /// the first matching case wins. ServerTooBusyException derives from
        /// CommunicationException, so it returns true only because its case sits above the
        /// CommunicationException case; moving that case up would change the result to false.
        /// </summary>
        protected override bool HandleError(IPublisherService publisher, Exception error)
        {
            using (_log.Block($"Publish {error.GetType().Name}: {error.Message}"))
            {
                if (!base.HandleError(publisher, error))
                    return false;

                switch (error)
                {
                    case ChannelTerminatedException _:
                    case CommunicationObjectAbortedException _:
                    case CommunicationObjectFaultedException _:
                    case ServerTooBusyException _:
                        return true;

                    case CommunicationException _:
                        return false;

                    case ArgumentException _:
                    case NotImplementedException _:
                    case System.Runtime.Serialization.InvalidDataContractException _:
                        return false;

                    default:
                        return true;
                }
            }
        }


        /// <summary>
        /// The early returns still run the finally block, so the base callback runs on every path,
        /// including a timed-out or failed wait.
        /// </summary>
        protected override void CancelationTokenCallback()
        {
            try
            {
                _log.DebugFormat("Cancel {0}", this.m_process);
                if (this.m_process != null)
                {
                    // The two-second wait runs only for a task that has not finished;
                    // a timeout just returns, and the finally still calls the base.
                    if (!this.m_process.IsCompleted)
                    {
                        try
                        {
                            this.m_process.Wait(TimeSpan.FromSeconds(2));
                            return;
                        }
                        catch (Exception ex)
                        {
                            _log.WarnFormat("Cancel {0}", ex);
                            return;
                        }
                    }
                }
            }
            finally
            {
                base.CancelationTokenCallback();
            }
        }


        #endregion
    }
}
