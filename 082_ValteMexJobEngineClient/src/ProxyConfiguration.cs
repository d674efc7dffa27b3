/*
 * Immutable pair of a ChannelProxyBehavior and pool size that JobSchedulerProxy reads once in its
 * constructor; CreateDefaultConfiguration yields the same values as the constructor's defaults,
 * PoolWaitNoFailover and 10.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.JobEngine.Client
{
    public class ProxyConfiguration
    {
        public ChannelProxyBehavior ChannelProxyBehavior { get; }

        public int PoolSize { get; }

        public ProxyConfiguration(ChannelProxyBehavior channelProxyBehavior = ChannelProxyBehavior.PoolWaitNoFailover,
            int poolSize = 10)
        {
            ChannelProxyBehavior = channelProxyBehavior;
            PoolSize = poolSize;
        }

        public static ProxyConfiguration CreateDefaultConfiguration()
        {
            return new ProxyConfiguration(ChannelProxyBehavior.PoolWaitNoFailover, 10);
        }
    }
}
