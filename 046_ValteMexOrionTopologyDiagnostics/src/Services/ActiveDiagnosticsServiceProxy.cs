/*
 * Client-side wrapper for the ActiveDiagnosticsService on one server host, reached through a
 * net.tcp endpoint URI. CreateChannel builds the WCF channel on first use, with a
 * certificate-secured transport binding. The same channel then serves every later List,
 * ListRunning and Run call until Dispose.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public class ActiveDiagnosticsServiceProxy : IActiveDiagnosticsServiceProxy
    {
        private readonly IWcfEndpointHelper _endpointHelper;
        private readonly IProxyFactory _proxyFactory;
        /// <summary>
        /// Stays null until the first call through Channel; Dispose relies on it being null when no
        /// call was made.
        /// </summary>
        private IActiveDiagnosticsService _channel;

        public ActiveDiagnosticsServiceProxy(IWcfEndpointHelper endpointHelper, IProxyFactory proxyFactory,
            string serverHost)
        {
            Require.NotNull(endpointHelper, nameof(endpointHelper));
            Require.NotNull(proxyFactory, nameof(proxyFactory));
            Require.NotNull(serverHost, nameof(serverHost));

            _endpointHelper = endpointHelper;
            _proxyFactory = proxyFactory;

            ServerHost = serverHost;
        }

        public string ServerHost { get; }

        /// <summary>
        /// Creates and caches the channel on first access, so the constructor does no WCF work.
        /// </summary>
        private IActiveDiagnosticsService Channel => _channel ?? (_channel = CreateChannel());

        public async Task<Dictionary<string, DiagnosticNode>> List(ExecutionScenario executionScenario)
        {
            var tests = await Channel.List(executionScenario);
            return tests;
        }

        public async Task<Dictionary<Guid, List<string>>> ListRunning(ExecutionScenario executionScenario)
        {
            var result = await Channel.ListRunning(executionScenario);
            return result;
        }

        public void Run(ExecutionScenario executionScenario, Guid jobId, TestRunInfo[] runInfos)
        {
            // The executionScenario argument is ignored; every run is sent as TopologyDiagnosticsPage.
            Channel.Run(ExecutionScenario.TopologyDiagnosticsPage, jobId, runInfos);
        }

        /// <summary>
        /// Only a channel that was created and implements IClientChannel is disposed, and a faulted
        /// channel that throws on close is tolerated.
        /// </summary>
        public void Dispose()
        {
            try
            {
                (_channel as IClientChannel)?.Dispose();
            }
            catch (CommunicationObjectFaultedException)
            {
                //double "Close" is not a problem
            }
        }

        private IActiveDiagnosticsService CreateChannel()
        {
            // The endpoint URI is derived from the host and the service name
            // ActiveDiagnosticsService, and a fresh binding is built for each channel.
            var channel = _proxyFactory.CreateProxy<IActiveDiagnosticsService>(
                _endpointHelper.GetNetTcpEndointUri<IActiveDiagnosticsService>(ServerHost, "ActiveDiagnosticsService"),
                CreateBinding());
            return channel;
        }

        private Binding CreateBinding()
        {
            var binding = _endpointHelper.CreateBaseBinding();
            // Transport security with certificate client credentials, so the client must present a
            // certificate for calls to succeed.
            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
            binding.ReceiveTimeout = TimeSpan.FromHours(1);
            return binding;
        }
    }
}
