/*
 * Defines four ways a publish-subscribe client can connect, including disabled.
 */
namespace ValteMex.Orion.Swis.PubSub
{
    public enum NewPubSubClientConfiguration
    {
        /// <summary>
        /// As value zero, this is what an unset field of this type holds.
        /// </summary>
        OverMessageBus,
        OverWcf,
        OverMessageBusWithWcfFallback,
        Disabled
    }
}
