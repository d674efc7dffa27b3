/*
 * Client for the job scheduler WCF service that implements both the synchronous and the task-based
 * proxy interfaces over one pooled ChannelProxy. The constructors resolve a URI, either local or
 * by hostname, build a certificate-authenticated channel factory on the shared binding, and wrap
 * it in a ChannelProxy sized by the configuration's pool size. Each sync method hands a lambda to
 * Invoke and each async method hands one to InvokeAsync, always with the ChannelProxyBehavior
 * captured at construction, so the proxy keeps no per-call state. Dispose releases the
 * ChannelProxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

using System.ServiceModel;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Core.Common;

namespace ValteMex.JobEngine.Client
{
    internal class JobSchedulerProxy : IJobSchedulerWithAsyncProxy, IJobSchedulerAsyncProxy
    {
        /// <summary>
        /// Every call goes through this wrapper rather than a raw channel; it is created once per
        /// proxy and disposed in Dispose.
        /// </summary>
        private readonly IChannelProxyAsync<IJobSchedulerWithAsyncOperations> _proxy;

        /// <summary>
        /// Read once from the configuration and passed to every Invoke and InvokeAsync call.
        /// </summary>
        private readonly ChannelProxyBehavior ChannelProxyBehavior;

        /// <summary>
        /// Targets the local scheduler address from JobEngineWcfSettings.
        /// </summary>
        internal JobSchedulerProxy(ProxyConfiguration proxyConfiguration = null) :
            this(JobEngineWcfSettings.GetLocalJobSchedulerAddress(), proxyConfiguration)
        {
        }

        /// <summary>
        /// Resolves the address for the given host; no hostname check happens here, only in
        /// JobSchedulerProxyFactory.
        /// </summary>
        internal JobSchedulerProxy(string hostname, ProxyConfiguration proxyConfiguration = null) :
            this(JobEngineWcfSettings.GetJobSchedulerAddress(hostname), proxyConfiguration)
        {
        }

        private JobSchedulerProxy(Uri uri, ProxyConfiguration proxyConfiguration = null)
        {
            // A null configuration falls back to the defaults, PoolWaitNoFailover with a pool size
            // of 10.
            var pool = proxyConfiguration ?? ProxyConfiguration.CreateDefaultConfiguration();

            ChannelProxyBehavior = pool.ChannelProxyBehavior;

            // The identity from OrionEndpointIdentityProvider is attached to the address so WCF
            // can check the service it connects to against it.
            var endpointAddress = new EndpointAddress(uri, OrionEndpointIdentityProvider.GetIdentity(uri));
            // JobEngineBinding is used with its default port sharing, the same way
            // NetTcpServiceHostFactory builds the host side.
            var channelFactory = new ChannelFactory<IJobSchedulerWithAsyncOperations>(BindingHelper.JobEngineBinding(), endpointAddress);

            // Client certificate credentials are required because the binding uses Certificate as
            // the transport client credential type.
            channelFactory.Credentials.ConfigureCertificateAuthentication();

            // ChannelProxy gets the WCF factory through WCFChannelFactory together with the
            // configured pool size.
            _proxy = new ChannelProxy<IJobSchedulerWithAsyncOperations>(
                new WCFChannelFactory<IJobSchedulerWithAsyncOperations>(channelFactory),
                pool.PoolSize);
        }

        /// <summary>
        /// Sync methods block on Invoke; each lambda runs against a channel supplied by _proxy and
        /// forwards the arguments unchanged.
        /// </summary>
        public void CancelJob(Guid jobId)
        {
            _proxy.Invoke(n => { n.CancelJob(jobId); }, ChannelProxyBehavior);
        }

        public void Clear(string productNamespace)
        {
            _proxy.Invoke(n => { n.Clear(productNamespace); }, ChannelProxyBehavior);
        }

        public void AddExecutionEngine(Uri executionEngineUri, bool enabled)
        {
            _proxy.Invoke(n => { n.AddExecutionEngine(executionEngineUri, enabled); }, ChannelProxyBehavior);
        }

        public Guid AddJob(ScheduledJob jobConfiguration)
        {
            // Value-returning calls use the Func form of Invoke and return the remote result
            // directly.
            return _proxy.Invoke(n => n.AddJob(jobConfiguration), ChannelProxyBehavior);
        }

        public void AddPolicy(XmlElement policy)
        {
            _proxy.Invoke(n => { n.AddPolicy(policy); }, ChannelProxyBehavior);
        }

        public void RemoveExecutionEngine(Uri executionEngineUri)
        {
            _proxy.Invoke(n => { n.RemoveExecutionEngine(executionEngineUri); }, ChannelProxyBehavior);
        }

        public void RemoveJob(Guid jobId)
        {
            _proxy.Invoke(n => { n.RemoveJob(jobId); }, ChannelProxyBehavior);
        }

        public void RemoveJobs(Guid[] jobIds)
        {
            _proxy.Invoke(n => { n.RemoveJobs(jobIds); }, ChannelProxyBehavior);
        }

        public void RemovePolicy(string policyId)
        {
            _proxy.Invoke(n => { n.RemovePolicy(policyId); }, ChannelProxyBehavior);
        }

        public bool ExecutionEngineExists(Uri executionEngineUri)
        {
            return _proxy.Invoke(n => n.ExecutionEngineExists(executionEngineUri), ChannelProxyBehavior);
        }

        public bool PolicyExists(string policyId)
        {
            return _proxy.Invoke(n => n.PolicyExists(policyId), ChannelProxyBehavior);
        }

        public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately)
        {
            _proxy.Invoke(n => { n.UpdateJob(jobId, job, executeImmediately); }, ChannelProxyBehavior);
        }

        public string GetPublicKey()
        {
            return _proxy.Invoke(n => n.GetPublicKey(), ChannelProxyBehavior);
        }

        public IList<ExecutionEngineInfo> EnumerateExecutionEngines()
        {
            return _proxy.Invoke(n => n.EnumerateExecutionEngines(), ChannelProxyBehavior);
        }

        public ScheduledJobInfo[] EnumerateScheduledJobs()
        {
            return _proxy.Invoke(n => n.EnumerateScheduledJobs(), ChannelProxyBehavior);
        }

        public IList<XmlElement> EnumeratePolicies()
        {
            return _proxy.Invoke(n => n.EnumeratePolicies(), ChannelProxyBehavior);
        }

        public void ResumeExecutionEngine(Uri executionEngineUri)
        {
            _proxy.Invoke(n => { n.ResumeExecutionEngine(executionEngineUri); }, ChannelProxyBehavior);
        }

        public void SuspendExecutionEngine(Uri executionEngineUri)
        {
            _proxy.Invoke(n => { n.SuspendExecutionEngine(executionEngineUri); }, ChannelProxyBehavior);
        }

        public void UpdatePolicy(XmlElement policy)
        {
            _proxy.Invoke(n => { n.UpdatePolicy(policy); }, ChannelProxyBehavior);
        }

        public Stream GetJobResultStream(Guid jobId, string streamName)
        {
            // The Stream is returned as received; a Stream result works because the binding
            // streams replies.
            return _proxy.Invoke(n => n.GetJobResultStream(jobId, streamName), ChannelProxyBehavior);
        }

        public void DeleteJobResult(Guid jobId)
        {
            _proxy.Invoke(n => { n.DeleteJobResult(jobId); }, ChannelProxyBehavior);
        }

        /// <summary>
        /// Async methods pass a Task factory to InvokeAsync rather than awaiting here, so the Task
        /// returned is the one InvokeAsync produces.
        /// </summary>
        public Task<Guid> AddJobAsync(ScheduledJob jobConfiguration, CancellationToken cancellationToken = default)
        {
            // FromAsync adapts the remote Begin/End pair to a Task, with the job configuration as
            // the single Begin argument and null as the state object.
            return _proxy.InvokeAsync(n => Task.Factory.FromAsync(n.BeginAddJob, n.EndAddJob, jobConfiguration, null),
                ChannelProxyBehavior);
        }

        public Task RemoveJobAsync(Guid jobId, CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(n => Task.Factory.FromAsync(n.BeginRemoveJob, n.EndRemoveJob, jobId, null),
                ChannelProxyBehavior);
        }

        public Task RemoveJobsAsync(Guid[] jobIds, CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(n => Task.Factory.FromAsync(n.BeginRemoveJobs, n.EndRemoveJobs, jobIds, null),
                ChannelProxyBehavior);
        }

        public Task UpdateJobAsync(Guid jobId, ScheduledJob jobConfiguration, bool executeImmediately,
            CancellationToken cancellationToken = default)
        {
            // This FromAsync overload takes three Begin arguments, here jobId, jobConfiguration
            // and executeImmediately, in the order the contract declares them.
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync(n.BeginUpdateJob, n.EndUpdateJob, jobId, jobConfiguration,
                    executeImmediately, null), ChannelProxyBehavior);
        }

        public Task ClearAsync(string productNamespace, CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync(n.BeginClear, n.EndClear, productNamespace, null), ChannelProxyBehavior);
        }

        public Task<string> GetPublicKeyAsync(CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync<string>(n.BeginGetPublicKey, n.EndGetPublicKey, null), ChannelProxyBehavior);
        }

        public Task<Stream> GetJobResultStreamAsync(Guid jobId, string streamName,
            CancellationToken cancellationToken = default)
        {
            // Two Begin arguments, jobId then streamName, followed by null state.
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync(n.BeginGetJobResultStream, n.EndGetJobResultStream, jobId, streamName,
                    null), ChannelProxyBehavior);
        }

        public Task DeleteJobResultAsync(Guid jobId, CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync(n.BeginDeleteJobResult, n.EndDeleteJobResult, jobId, null),
                ChannelProxyBehavior);
        }

        public Task CancelJobAsync(Guid jobId, CancellationToken cancellationToken = default)
        {
            return _proxy.InvokeAsync(
                n => Task.Factory.FromAsync(n.BeginCancelJob, n.EndCancelJob, jobId, null),
                ChannelProxyBehavior);
        }

        /// <summary>
        /// Releases the ChannelProxy created in the constructor; since every operation goes through
        /// it, call this only once the proxy is no longer used.
        /// </summary>
        public void Dispose()
        {
            _proxy.Dispose();
        }
    }
}
