/*
 * Dispatches start, stop and restart requests to service controllers and gathers the list of
 * services to show. GetServiceController maps each requested name to a controller from the web
 * site provider or the Windows service provider. CallServices runs the chosen action on each
 * controller and returns a dictionary from each name to its pending task. LogResult attaches a
 * logging continuation to that dictionary without waiting for it. A synchronous restart stops the
 * services, waits for every stop task and issues the starts; when the SWA service name was listed,
 * it also schedules the process to exit five seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ServiceManager.ServiceProviders;
using ValteMex.Administration.Utils;
using ValteMex.Administration.WindowsServices;
using ValteMex.Administration.WindowsServices.Models;
using ValteMex.Logging;
using ILogger = ValteMex.Administration.Contract.Logger.ILogger;

namespace ValteMex.Administration.ServiceManager;

internal class ServiceManager : IServiceManager
{
    private readonly ILogger log;
    private readonly IWebSiteProvider webSiteProvider;
    private readonly IWindowsServiceProvider windowsServiceProvider;
    /// <summary>
    /// Holding the self-restart timer in a field keeps it from being collected before it fires;
    /// each self restart replaces it.
    /// </summary>
    private static Timer timer;

    public ServiceManager(IWebSiteProvider webSiteProvider, IWindowsServiceProvider windowsServiceProvider,
        IProcessProvider processProvider, Func<Type, ILogger> loggerFactory)
    {
        Require.NotNull(webSiteProvider, "webSiteProvider");
        Require.NotNull(windowsServiceProvider, "windowsServiceProvider");
        Require.NotNull(processProvider, "processProvider");
        Require.NotNull(loggerFactory, "loggerFactory");
        this.webSiteProvider = webSiteProvider;
        this.windowsServiceProvider = windowsServiceProvider;
        log = loggerFactory(GetType());
    }

    public IEnumerable<OrionService> EnumerateOrionServices()
    {
        try
        {
            // The second OrderBy sorts the Windows services and the dependencies together by
            // display name, and web services follow in provider order. ToList forces enumeration
            // inside the try, so provider exceptions are logged before being rethrown.
            return windowsServiceProvider.EnumerateWindowsServices().OrderBy(s => s.DisplayName)
                .Concat(windowsServiceProvider.EnumerateDependencies()).OrderBy(s => s.DisplayName)
                .Concat(webSiteProvider.EnumerateWebServices()).ToList();
        }
        catch (Exception ex)
        {
            log.Error("Error when enumerating Orion Services", ex);
            throw;
        }
    }

    public string GetServiceExecutable(string serviceName)
    {
        return windowsServiceProvider.GetServiceExecutable(serviceName);
    }

    private KeyValuePair<string, IOrionServiceController> GetServiceController(string serviceName)
    {
        IOrionServiceController result = null;
        try
        {
            // Only the exact, case-sensitive name OrionWebSite goes to the web site provider;
            // every other name is treated as a Windows service name.
            if (serviceName == "OrionWebSite")
            {
                result = webSiteProvider.GetServiceController();
            }
            else
            {
                result = windowsServiceProvider.GetServiceController(serviceName);
            }
        }
        catch (Exception ex)
        {
            log.ErrorFormat("Cannot create ServiceController for service '{0}' - {1}", serviceName, ex);
        }

        // Creation errors are logged and swallowed, and a null controller is replaced by
        // NoServiceController, so callers always get a non-null controller.
        return new KeyValuePair<string, IOrionServiceController>(serviceName, result ?? new NoServiceController());
    }

    private Dictionary<string, Task<ServiceOperationResult>> CallServices(string operationName,
        string[] serviceNames, Func<KeyValuePair<string, IOrionServiceController>, Task<ServiceOperationResult>> doActionAsync)
    {
        log.DebugFormat("Calling '{0}' on {1} services", operationName, serviceNames.Length);
        // ToDictionary uses the default case-sensitive comparer, so a repeated name throws
        // ArgumentException. Each action starts as its entry is built, and none is awaited here.
        var actionTasks = serviceNames.ToDictionary(s => s, s => doActionAsync(GetServiceController(s)));
        return actionTasks;
    }

    private Dictionary<string, Task<ServiceOperationResult>> CallSyncRestart(TimeSpan timeout, string[] serviceNames)
    {
        // The SWA service name is matched ignoring case and taken out of the controller calls,
        // because its restart is done by exiting this process.
        bool shouldRestartSelf = serviceNames.Contains(ServiceNames.SWAServiceName, StringComparer.InvariantCultureIgnoreCase);
        var services = serviceNames.Where(x => !x.Equals(ServiceNames.SWAServiceName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
        // The first continuation runs once every stop task has finished, whether or not the stops
        // succeeded, and only issues the starts. The start tasks are still pending when the final
        // Result unblocks this call.
        var task = Task.WhenAll(DoAsync(ServiceOperation.Stop, timeout, services).Values)
            .ContinueWith(_ => DoAsync(ServiceOperation.Start, timeout, services))
            .ContinueWith(previousTask =>
            {
                if (shouldRestartSelf)
                {
                    log.Info("Self restart requested");
                    // A period of zero makes the timer fire once, ending the process with exit
                    // code 3 after the five-second delay.
                    timer = new Timer(_ => { Environment.Exit(3); }, null, TimeSpan.FromSeconds(5), TimeSpan.Zero); // let us have some time to return OK from Service Manager Self-restart
                }

                // This does not block, because it reads the start dictionary from the continuation
                // that has already completed.
                var results = previousTask.Result;
                // fake return value
                var fakeResult = new ServiceOperationResult(ServiceOperationResult.ResultType.Success);

                // adding to keep behavior unchanged with previous version
                results[ServiceNames.SWAServiceName] = Task.FromResult(fakeResult);
                return results;
            })
            .Result;
        return task;
    }

    public Dictionary<string, Task<ServiceOperationResult>> DoAsync(ServiceOperation operation, TimeSpan timeout, params string[] serviceNames)
    {
        switch (operation)
        {
            case ServiceOperation.Start:
                // Every case except Restart returns without waiting. The tasks complete later.
                return CallServices("start", serviceNames, c => c.Value.TryStartAsync(timeout)).LogResult("start");

            case ServiceOperation.Stop:
                return CallServices("stop", serviceNames, c => c.Value.TryStopAsync(timeout)).LogResult("stop");

            case ServiceOperation.StopAndDisable:
                log.ErrorFormat("ServiceOperation.StopAndDisable is Obsolete and will fallback to Stop; Disable the services separately.");
                // not throwing, for backward-compatibility issues
                return CallServices("stop", serviceNames, c => c.Value.TryStopAsync(timeout)).LogResult("stop");

            case ServiceOperation.Restart:
                return CallSyncRestart(timeout, serviceNames);

            case ServiceOperation.AsyncRestart:
                // AsyncRestart leaves each restart to the controller's own TryRestartAsync, so the
                // SWA name gets no self-restart handling here.
                return CallServices("asyncRestart", serviceNames, c => c.Value.TryRestartAsync(timeout))
                    .LogResult("asyncRestart");

            default:
                // An unrecognized value throws before any controller is created.
                throw new InvalidOperationException("Unknown ServiceOperation");
        }
    }

    public Dictionary<string, Task<ServiceOperationResult>> DoAllAsync(ServiceOperation operation, TimeSpan timeout)
    {
        // OrionWebSite is appended so the web site is handled along with every Windows service
        // name the provider returns.
        var services = windowsServiceProvider.EnumerateWindowsServicesNames().Concat(new[] { "OrionWebSite" }).ToArray();
        return DoAsync(operation, timeout, services);
    }
}

internal static class ServiceManagerHelper
{
    private static Log log = new Log();

    public static Dictionary<string, Task<ServiceOperationResult>> LogResult(
        this Dictionary<string, Task<ServiceOperationResult>> actionTasks,
        string operationName)
    {
        // The continuation is neither awaited nor returned, so the log line appears after the
        // caller already has the dictionary. Example: results Success, Success, Timeout log
        // 'False'.
        Task.WhenAll(actionTasks.Values).ContinueWith(t =>
        {
            log.InfoFormat("Calling '{0}' on {1} services finished with result: '{2}'",
                operationName, actionTasks.Count,
                t.Result.All(r => r.Result == ServiceOperationResult.ResultType.Success));
        });
        return actionTasks;
    }
}
