/*
 * Settings for a subscription. ReliableDelivery starts true, AcknowledgeMode starts
 * AfterProcessing as the enum's first member, and MessageTimeToLive starts at TimeSpan.Zero.
 */
using System;

namespace ValteMex.Orion.PubSub
{
    public class SubscriberConfiguration
    {
        public string SubscriptionQuery { get; set; }

        public TimeSpan MessageTimeToLive { get; set; }

        public bool ReliableDelivery { get; set; } = true;

        public AcknowledgeMode AcknowledgeMode { get; set; }
    }

    public enum AcknowledgeMode
    {
        AfterProcessing,
        BeforeProcessing,
    }
}
