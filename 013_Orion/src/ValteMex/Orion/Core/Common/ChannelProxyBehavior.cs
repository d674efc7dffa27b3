using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// How one call through a ChannelProxy is made. A call's flags are combined with the proxy's
    /// DefaultBehavior unless the call names WithoutBaseBehavior.
    /// </summary>
    [Flags]
    public enum ChannelProxyBehavior
    {
        WithBaseBehavior = 0,
        WithoutBaseBehavior = 1,
        /// <summary>A failed call is not retried on a new channel.</summary>
        SkipReconnecting = 2,
        /// <summary>With every pooled channel busy, the call waits for one instead of opening an extra channel.</summary>
        PoolWaitNoFailover = 4
    }
}
