/*
 * Creates JobSchedulerProxy instances behind the three proxy interfaces; because one class
 * implements all three, the methods differ only in the interface returned and in whether the
 * address is local or built from a host name. Each call creates a new proxy with its own
 * ChannelProxy, which the caller owns and disposes.
 */
using System;

namespace ValteMex.JobEngine.Client
{
    public class JobSchedulerProxyFactory : IJobSchedulerProxyFactory
    {
        public IJobSchedulerProxy CreateJobSchedulerProxy(string hostname, ProxyConfiguration proxyConfiguration = null)
        {
            // Null, empty and whitespace-only host names are all rejected with
            // ArgumentNullException before any channel factory is built.
            if (string.IsNullOrWhiteSpace(hostname))
            {
                throw new ArgumentNullException(nameof(hostname));
            }

            return new JobSchedulerProxy(hostname, proxyConfiguration);
        }

        public IJobSchedulerProxy CreateLocalJobSchedulerProxy(ProxyConfiguration proxyConfiguration = null)
        {
            // Local variants need no host name and resolve the local scheduler address instead.
            return new JobSchedulerProxy(proxyConfiguration);
        }

        public IJobSchedulerAsyncProxy CreateJobSchedulerAsyncProxy(string hostname,
            ProxyConfiguration proxyConfiguration = null)
        {
            if (string.IsNullOrWhiteSpace(hostname))
            {
                throw new ArgumentNullException(nameof(hostname));
            }

            return new JobSchedulerProxy(hostname, proxyConfiguration);
        }

        public IJobSchedulerAsyncProxy CreateLocalJobSchedulerAsyncProxy(ProxyConfiguration proxyConfiguration = null)
        {
            return new JobSchedulerProxy(proxyConfiguration);
        }

        public IJobSchedulerWithAsyncProxy CreateJobSchedulerWithAsyncProxy(string hostname,
            ProxyConfiguration proxyConfiguration = null)
        {
            if (string.IsNullOrWhiteSpace(hostname))
            {
                throw new ArgumentNullException(nameof(hostname));
            }

            return new JobSchedulerProxy(hostname, proxyConfiguration);
        }

        public IJobSchedulerWithAsyncProxy CreateLocalJobSchedulerWithAsyncProxy(
            ProxyConfiguration proxyConfiguration = null)
        {
            return new JobSchedulerProxy(proxyConfiguration);
        }
    }
}
