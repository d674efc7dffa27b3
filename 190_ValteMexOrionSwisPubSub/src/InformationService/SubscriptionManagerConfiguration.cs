using System;
using System.Diagnostics;
using System.Threading;
using ValteMex.Logging;
using ValteMex.MessageBus.Contract;
using ValteMex.Orion.PubSub.Implementation;

namespace ValteMex.Orion.Swis.PubSub.InformationService
{
    /// <summary>
    /// Picks the subscription transport from the PubSub settings: WCF when the client is set over
    /// WCF, else the message bus once it answers, falling back to WCF when it does not answer within
    /// MessageBusInitialConnectTimeout. The choice is made once, on first read.
    /// </summary>
    public class SubscriptionManagerConfiguration : ISubscriptionManagerConfiguration
    {
        private static readonly Log Log = new Log();
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(1);

        private readonly Lazy<MessagingApproach> messagingApproach;

        public SubscriptionManagerConfiguration(IMessageBusConnectionProvider messageBusConnectionProvider)
        {
            if (messageBusConnectionProvider == null)
                throw new ArgumentNullException(nameof(messageBusConnectionProvider));

            messagingApproach = new Lazy<MessagingApproach>(() => Choose(messageBusConnectionProvider, PubSubSettings.Instance));
        }

        public MessagingApproach MessagingApproach => messagingApproach.Value;

        private static MessagingApproach Choose(IMessageBusConnectionProvider provider, IPubSubSettings settings)
        {
            if (settings.PubSubClient == PubSubClientConfiguration.OverWcf)
                return MessagingApproach.Wcf;

            Stopwatch waited = Stopwatch.StartNew();
            while (!provider.CanConnectToMessageBus())
            {
                if (waited.Elapsed >= settings.MessageBusInitialConnectTimeout)
                {
                    Log.WarnFormat("Message bus not available after {0}, subscriptions fall back to WCF.", settings.MessageBusInitialConnectTimeout);
                    return MessagingApproach.Wcf;
                }
                Thread.Sleep(RetryDelay);
            }
            return MessagingApproach.MessageBus;
        }
    }
}
