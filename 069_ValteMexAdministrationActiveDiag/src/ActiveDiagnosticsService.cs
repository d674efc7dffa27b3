/*
 * Exposes the proxy operations as a service with one shared instance that accepts concurrent
 * calls. Each operation asks the proxy provider for the scenario's proxy on a thread-pool task and
 * forwards the call to it. The constructor starts the job manager when that single instance is
 * built. Failures are logged rather than returned as faults: Run gives nothing back, and List and
 * ListRunning yield null.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public sealed class ActiveDiagnosticsService : IActiveDiagnosticsService
    {
        private readonly ILogger _logger;
        private readonly IProxyProvider _proxyProvider;

        public ActiveDiagnosticsService(Func<Type, ILogger> loggerFactory, IProxyProvider proxyProvider, IActiveDiagnosticsServiceJobManager jobManager)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(proxyProvider, nameof(proxyProvider));
            Require.NotNull(jobManager, nameof(jobManager));

            _logger = loggerFactory.Invoke(GetType());
            _proxyProvider = proxyProvider;

            // Started in the constructor, so the job manager is running as soon as the single
            // service instance exists.
            jobManager.Start();
        }

        public void Run(ExecutionScenario executionScenario, Guid jobId, TestRunInfo[] runInfos)
        {
            _logger.Info($"Run for job {jobId} called.");
            // Fire-and-forget: the call returns before the proxy is obtained, so the caller learns
            // of no failure, and the proxy's own queue runs the tests later.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var proxy = _proxyProvider.GetProxyForScenario(executionScenario);
                        proxy.Run(jobId, runInfos);
                    }
                    catch (Exception e)
                    {
                        _logger.Error($"Run for job {jobId}, exception: ", e);
                    }
                }
            );
        }

        public async Task<Dictionary<string, DiagnosticNode>> List(ExecutionScenario executionScenario)
        {
            var res = await Task.Factory.StartNew(() =>
            {
                try
                {
                    var proxy = _proxyProvider.GetProxyForScenario(executionScenario);
                    return proxy.List();
                }
                catch (Exception ex)
                {
                    _logger.Error("List exception: ", ex);
                }

                // Reached only after an exception, so callers see null rather than an empty
                // dictionary.
                return null;
            });

            return res;
        }

        public async Task<Dictionary<Guid, List<string>>> ListRunning(ExecutionScenario executionScenario)
        {
            var res = await Task.Factory.StartNew(() =>
            {
                try
                {
                    _logger.Info("ListRunning called");
                    var proxy = _proxyProvider.GetProxyForScenario(executionScenario);
                    return proxy.ListRunning();
                }
                catch (Exception ex)
                {
                    _logger.Error("ListRunning exception: ", ex);
                }

                // As in List, a null result means the proxy could not be obtained or queried.
                return null;
            });

            return res;
        }
    }
}
