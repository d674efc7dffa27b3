/*
 * Finds the product's Windows services and their processes. Service names and executable paths
 * come from the values under a fixed HKLM key, which GetWindowsServicesFromRegistry reads fresh on
 * each call. Dependency services are filtered out of that list and reported separately.
 * CreateOrionService builds an OrionService snapshot from ServiceController, WMI and Process data,
 * and returns null on failure so the enumerations drop that entry. Relative executable paths are
 * joined to the install path, and the result is compared with running processes' main modules to
 * find process IDs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

using Microsoft.Win32;

using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.WindowsServices.Models;
using ServiceType = ValteMex.Administration.Contract.ServiceManager.ServiceType;

namespace ValteMex.Administration.WindowsServices
{
    public class WindowsServiceProvider : IWindowsServiceProvider
    {
        /// <summary>
        /// Each value name under this key is a service name, and its data is the executable path
        /// that GetServiceExecutable resolves.
        /// </summary>
        private const string SwServicesKeyPath = @"SOFTWARE\ValteMex.Net\ConfigurationWizard\ServicesName";

        /// <summary>
        /// The SWA service appears in both arrays. EnumerateDependencies therefore reports only the
        /// NetTcp port sharing and RabbitMQ services, while the filtered registry list drops all
        /// three.
        /// </summary>
        private static readonly string[] dependencies = new[] {ServiceNames.NetTcpPortSharingServiceName, ServiceNames.RabbitMQServiceName, ServiceNames.SWAServiceName};
        private static readonly string[] excludes = new[] {ServiceNames.SWAServiceName};

        private readonly ILogger log;
        private readonly IWindowsServiceController windowsServiceController;

        private readonly ICurrentOrionConfiguration orionConfigurationManager;

        public WindowsServiceProvider(IWindowsServiceController windowsServiceController,
                                      ICurrentOrionConfiguration orionConfigurationManager,
                                      Func<Type, ILogger> loggerFactory)
        {
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this.windowsServiceController = windowsServiceController ?? throw new ArgumentNullException(nameof(windowsServiceController));
            this.orionConfigurationManager = orionConfigurationManager ?? throw new ArgumentNullException(nameof(orionConfigurationManager));

            // The logger is created for the runtime type, so a subclass logs under its own type.
            log = loggerFactory(GetType());
        }

        /// <summary>
        /// Returns a new controller on each call. Its start, stop and restart dispose it when they
        /// finish.
        /// </summary>
        public IOrionServiceController GetServiceController(string serviceName)
        {
            return new AsyncWindowsServiceController(serviceName, windowsServiceController);
        }

        public IEnumerable<string> EnumerateWindowsServicesNames()
        {
            // An empty sequence results when the registry key is missing.
            return GetWindowsServicesFromRegistry().Keys;
        }

        public IEnumerable<OrionService> EnumerateWindowsServices()
        {
            // The registry is read now, but CreateOrionService runs only when the result is
            // enumerated. Each enumeration therefore queries the services again.
            return GetWindowsServicesFromRegistry()
                .Select(service => CreateOrionService(service.Key, ServiceType.WindowsService))
                .Where(orionService => orionService != null);
        }

        public IEnumerable<OrionService> EnumerateDependencies()
        {
            // This is lazy in the same way: each enumeration re-queries both services, and a
            // missing one is skipped.
            return dependencies.Except(excludes).Select(dependency => CreateOrionService(dependency, ServiceType.Dependency))
                               .Where(orionService => orionService != null);
        }

        public IEnumerable<int> GetAllProcessIdWhichBelongsToService(string serviceName)
        {
            // An unknown service yields an empty path, which matches no real module path, so no
            // IDs are returned.
            var executablePath = GetServiceExecutable(serviceName);
            log.DebugFormat("Service executable path for service: {0} is: {1}", serviceName, executablePath);
            // The process list is captured now and filtered lazily. Every process whose main
            // module equals the path matches, so several instances of one executable all report
            // their IDs.
            return Process.GetProcesses().Where(item =>
                                                {
                                                    var result = false;

                                                    try
                                                    {
                                                        // Any failure reading MainModule, not only a
                                                        // permission failure, counts as no match.
                                                        if (item.MainModule.FileName.Equals(executablePath, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            result = true;
                                                        }
                                                    }
                                                    catch (Exception) // Exceptions ignored because they are usually coming from inaccessible process MainModule.FileName
                                                    {
                                                        // we don't have permissions
                                                    }

                                                    return result;
                                                }).Select(item => item.Id);
        }

        public string GetServiceExecutable(string serviceName)
        {
            string executableWithFlags;
            // Reads the unfiltered registry list so dependency names resolve as well. The lookup
            // is case-sensitive even though registry value names are not.
            GetWindowsServicesFromRegistry(false).TryGetValue(serviceName, out executableWithFlags);

            if (string.IsNullOrWhiteSpace(executableWithFlags))
            {
                return string.Empty;
            }

            // Leading backslashes are removed so a value such as \bin\svc.exe becomes bin\svc.exe.
            // Its path root is then empty, and it is treated as relative.
            executableWithFlags = executableWithFlags.TrimStart('\\');

            var pathRoot = Path.GetPathRoot(executableWithFlags);
            // Only a root containing a drive colon counts as absolute; for example C:\x\svc.exe
            // has root C:\ and is returned unchanged.
            if (!string.IsNullOrWhiteSpace(pathRoot) && pathRoot.Contains(':'))
            {
                return executableWithFlags;
            }

            // Plain concatenation adds no separator, so InstallPath must already end with one for
            // bin\svc.exe to join correctly.
            return orionConfigurationManager.InstallPath + executableWithFlags;
        }

        private OrionService CreateOrionService(string name, ServiceType type)
        {
            OrionService orionService = null;
            try
            {
                // Any failure, such as reading DisplayName for a name that has no installed
                // service, is caught below and yields null.
                using (var controller = new ServiceController(name))
                {
                    var process = GetProcessForService(controller);
                    // ProcessId is -1 when no process was found, for example when the service is
                    // stopped.
                    orionService = new OrionService
                    {
                        Type = type,
                        ServiceName = name,
                        DisplayName = controller.DisplayName,
                        Status = ToServiceStatus(controller.Status),
                        StartTime = GetStartTime(process, name),
                        ProcessId = process?.Id ?? -1
                    };
                }
            }
            catch (Exception e)
            {
                log.Warn("Failed when creating controller for '" + name + "'. Error: " + e.Message);
            }

            return orionService;
        }

        private DateTime? GetStartTime(Process process, string name)
        {
            try
            {
                // Reading StartTime can throw for processes this account cannot inspect, and null
                // is returned in that case.
                return process?.StartTime;
            }
            catch (Exception e)
            {
                log.Warn("Failed when getting start time for '" + name + "'", e);
                return null;
            }
        }

        private Process GetProcessForService(ServiceController service)
        {
            Process process = null;

            // Stopped services skip the WMI lookup and report no process.
            if (service.Status != ServiceControllerStatus.Stopped)
            {
                try
                {
                    var managementObject = new System.Management.ManagementObject("Win32_service.Name='" + service.ServiceName + "'");
                    // The WMI property comes back as a boxed uint, so it must be unboxed to uint
                    // before narrowing to int.
                    process = Process.GetProcessById((int)(uint)managementObject.GetPropertyValue("ProcessId"));
                }
                catch (Exception e) // in case something bad would happen
                {
                    log.Warn("Failed when getting process for '" + service.ServiceName + "'", e);
                }
            }

            return process;
        }

        private Dictionary<string, string> GetWindowsServicesFromRegistry(bool filterOutDependencies = true)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(SwServicesKeyPath))
            {
                if (key == null)
                {
                    log.DebugFormat("Failed opening key '{0}'", SwServicesKeyPath);
                    return new Dictionary<string, string>();
                }

                // Registry value names are unique within the key, so ToDictionary below cannot hit
                // a duplicate key.
                IEnumerable<string> services = key.GetValueNames();

                if (filterOutDependencies)
                {
                    // Except compares ordinally and case-sensitively, so a differently cased
                    // dependency name is not filtered.
                    services = services.Except(dependencies).Except(excludes);
                }

                // Missing value data becomes an empty string, which GetServiceExecutable treats as
                // no executable.
                return services.ToDictionary(s => s, s => key.GetValue(s, string.Empty).ToString());
            }
        }

        /// <summary>
        /// Maps status one to one, and any value not listed maps to Unknown.
        /// </summary>
        private static ServiceStatus ToServiceStatus(ServiceControllerStatus serviceControllerStatus)
        {
            switch (serviceControllerStatus)
            {
                case ServiceControllerStatus.ContinuePending:
                    return ServiceStatus.ContinuePending;
                case ServiceControllerStatus.Paused:
                    return ServiceStatus.Paused;
                case ServiceControllerStatus.PausePending:
                    return ServiceStatus.PausePending;
                case ServiceControllerStatus.Running:
                    return ServiceStatus.Running;
                case ServiceControllerStatus.StartPending:
                    return ServiceStatus.StartPending;
                case ServiceControllerStatus.Stopped:
                    return ServiceStatus.Stopped;
                case ServiceControllerStatus.StopPending:
                    return ServiceStatus.StopPending;
                default:
                    return ServiceStatus.Unknown;
            }
        }
    }
}
