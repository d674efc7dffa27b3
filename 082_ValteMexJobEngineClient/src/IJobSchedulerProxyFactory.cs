/*
 * Creates job scheduler proxies: the Local methods target the local scheduler address, the others
 * a named host, and a null proxyConfiguration falls back to the default pool settings in
 * JobSchedulerProxy.
 */
namespace ValteMex.JobEngine.Client
{
    public interface IJobSchedulerProxyFactory
    {
        IJobSchedulerAsyncProxy CreateJobSchedulerAsyncProxy(string hostname, ProxyConfiguration proxyConfiguration = null);
        IJobSchedulerProxy CreateJobSchedulerProxy(string hostname, ProxyConfiguration proxyConfiguration = null);
        IJobSchedulerWithAsyncProxy CreateJobSchedulerWithAsyncProxy(string hostname, ProxyConfiguration proxyConfiguration = null);
        IJobSchedulerAsyncProxy CreateLocalJobSchedulerAsyncProxy(ProxyConfiguration proxyConfiguration = null);
        IJobSchedulerProxy CreateLocalJobSchedulerProxy(ProxyConfiguration proxyConfiguration = null);
        IJobSchedulerWithAsyncProxy CreateLocalJobSchedulerWithAsyncProxy(ProxyConfiguration proxyConfiguration = null);
    }
}
