using System;

namespace ValteMex.MessageBus.Contract
{
    /// <summary>
    /// Settings for queue creation
    /// </summary>
    public class MessageQueueOptions
    {
        /// <summary>
        /// The defaults are Durable true and no message lifetime, meaning messages do not expire.
        /// </summary>
        public MessageQueueOptions()
        {
        }

        /// <summary>
        /// This makes a shallow copy so callers can derive modified options without changing a
        /// shared instance. A null argument throws NullReferenceException. Any new property must be
        /// copied here as well, or it silently resets to its default.
        /// </summary>
        public MessageQueueOptions(MessageQueueOptions other)
        {
            Durable = other.Durable;
            MessageTimeToLive = other.MessageTimeToLive;
        }

        /// <summary>
        /// Persist a queue definition on server restart. Messages left in non-durable queue after restart are lost.
        /// Default value is true.
        /// </summary>
        public bool Durable { get; set; } = true;

        /// <summary>
        /// All messages being published to the queue will be discarded, if they are older that the TTL value
        /// </summary>
        public TimeSpan? MessageTimeToLive { get; set; }
    }
}
