/*
 * Talks to the active diagnostics service on one server over net.tcp, listing tests, starting runs
 * and listing running jobs for the health page scenario. Proxies are cached per OrionServer in a
 * static dictionary. Each operation opens a fresh channel and disposes of it in finally, after the
 * awaited call has completed where the call is asynchronous.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Orion.HealthPage.WebApi.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace ValteMex.Orion.HealthPage.WebApi.Services
{
    public class ActiveDiagnosticsProxy : IActiveDiagnosticsProxy
    {
        /// <summary>
        /// Keyed by OrionServer equality, so servers with the same id, type and case-insensitive
        /// name share one proxy for the life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<OrionServer, ActiveDiagnosticsProxy> Services =
            new ConcurrentDictionary<OrionServer, ActiveDiagnosticsProxy>();

        private readonly WcfEndpointHelper endpointHelper = new WcfEndpointHelper();
        private readonly OrionServer _orionServer;
        private readonly IProxyFactory proxyFactory = new ProxyFactory();

        private string ServerHost => _orionServer.ServerName;

        public static ActiveDiagnosticsProxy
            CreateForServer(OrionServer server)
        {
            // The value is constructed on every call, but only the first instance stored for a key
            // is returned.
            return Services.GetOrAdd(server, new ActiveDiagnosticsProxy(server));
        }

        private ActiveDiagnosticsProxy(OrionServer server)
        {
            _orionServer = server;
        }

        public OrionServer GetServer()
        {
            return _orionServer;
        }

        public async Task<Dictionary<string, DiagnosticNode>> ListAsync()
        {
            var channel = CreateChannel();
            try
            {
                return await channel.List(ExecutionScenario.OrionHealthPage);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        /// <summary>
        /// The job id is generated here, sent with the request and returned to the caller; warning
        /// 618, the obsolete-member warning, is silenced around the service call.
        /// </summary>
        public Guid Run(List<string> testIds)
        {
            var channel = CreateChannel();
            try
            {
                var jobId = Guid.NewGuid();
   #pragma warning disable 618
                channel.Run(ExecutionScenario.OrionHealthPage, jobId,
                    testIds.Select(id => new TestRunInfo(id)).ToArray());
   #pragma warning restore 618
   return jobId;
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public virtual async Task<Dictionary<Guid, List<string>>> ListRunningAsync()
        {
            var channel = CreateChannel();
            try
            {
                return await channel.ListRunning(ExecutionScenario.OrionHealthPage);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        /// <summary>
        /// Disposing of a faulted channel throws, and that exception is ignored so it does not
        /// replace the call's own result or error.
        /// </summary>
        private static void DisposeChannel(IActiveDiagnosticsService channel)
        {
            try
            {
                (channel as IClientChannel)?.Dispose();
            }
            catch (CommunicationObjectFaultedException)
            {
            }
        }

        /// <summary>
        /// Adds transport security with certificate client credentials and a one-hour receive
        /// timeout to the helper's base binding.
        /// </summary>
        private Binding CreateBinding()
        {
            var binding = endpointHelper.CreateBaseBinding();
            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
            binding.ReceiveTimeout = TimeSpan.FromHours(1);
            return binding;
        }

        private IActiveDiagnosticsService CreateChannel()
        {
            return proxyFactory.CreateProxy<IActiveDiagnosticsService>(
                endpointHelper.GetNetTcpEndointUri<IActiveDiagnosticsService>(ServerHost, "ActiveDiagnosticsService"),
                CreateBinding());
        }
    }
}
