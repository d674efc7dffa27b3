using System;
using ValteMex.Settings;

namespace ValteMex.Orion.Swis.PubSub
{
    /// <summary>
    /// Represents PubSub settings.
    /// </summary>
    public interface IPubSubSettings
    {
        /// <summary>
        /// Time to wait for the initial message bus connection creation.
        /// </summary>
        TimeSpan MessageBusInitialConnectTimeout { get; }

        /// <summary>
        /// Gets the concurrency mode of the SWIS subscriptions.
        /// </summary>
        int WcfSubscriptionConcurrency { get; }

        /// <summary>
        /// Gets the maximum of concurrent subscriptions per WCF binding for prepopulating to the SWIS subscriptions.
        /// </summary>
        int WcfSubscriptionMaxSessions { get; }

        /// <summary>
        /// Gets a value indicating whether SWIS subscriptions are asynchronous or not.
        /// </summary>
        bool SharedSubscriptionAsynchronous { get; }

        /// <summary>
        /// Gets a value indicating whether SWIS should block the notifications on timeout exhaustion. Set this value to <c>false</c> will block the notifications common to all subscriptions on timeout exhaustion while it allows SWIS to recover. All the notifications arrived while blocked will be lost.
        /// </summary>
        bool SharedSubscriptionSkipOnTimeout { get; }

        /// <summary>
        /// Gets a value indicating whether throw an exception on timeout exhaustion.
        /// </summary>
        bool SharedSubscriptionThrowOnTimeout { get; }

        /// <summary>
        /// Get a single subscription time limit per delivery (not including contract call).
        /// </summary>
        TimeSpan SharedSubscriptionSingleTimeout { get; }

        /// <summary>
        /// Gets the overall delivery (contract call) timeout.
        /// </summary>
        TimeSpan SharedSubscriptionGeneralTimeout { get; }

        /// <summary>
        /// Gets the PubSub client configuration mode.
        /// </summary>
        PubSubClientConfiguration PubSubClient { get; }

        /// <summary>
        /// Gets the publisher client buffer capacity.
        /// </summary>
        int PublisherClientBufferCapacity { get; }

        /// <summary>
        /// Fires when a setting in this class has changed.
        /// </summary>
        event EventHandler<SettingsChangedEventArgs> SettingsChanged;
    }

    /// <summary>
    /// Provides PubSub settings for the new PubSub framework.
    /// </summary>
    public enum PubSubClientConfiguration
    {
        /// <summary>
        /// Uses the message bus based PubSub client for the new PubSub framework.
        /// </summary>
        OverMessageBus,

        /// <summary>
        /// Uses the WCF PubSub client for the new PubSub framework.
        /// </summary>
        OverWcf,
    }
}
