/*
 * Adds shortcuts to IServiceManager that always apply the 20-second DefaultTimeout and hand back
 * the tasks the manager returns, one per service name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValteMex.Administration.Contract.ServiceManager
{
    public static class IServiceManagerExtensions
    {
        /// <summary>
        /// Read-only but not const, so each caller reads the value at run time.
        /// </summary>
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);

        public static Task<ServiceOperationResult> DoAsync(this IServiceManager serviceManager, ServiceOperation operation, string serviceName)
        {
            // The entry is picked by name ignoring case; Single throws if no key, or more than one
            // key, matches.
            Dictionary<string, Task<ServiceOperationResult>> serviceResults =
                serviceManager.DoAsync(operation, DefaultTimeout, new[] { serviceName });

            // The named service's entry: a restart also returns the administration service's own.
            return serviceResults.Single(r => r.Key.Equals(serviceName, StringComparison.InvariantCultureIgnoreCase)).Value;
        }

        public static Dictionary<string, Task<ServiceOperationResult>> DoAsync(this IServiceManager serviceManager, ServiceOperation operation, params string[] serviceNames)
        {
            return serviceManager.DoAsync(operation, DefaultTimeout, serviceNames);
        }

        public static Dictionary<string, Task<ServiceOperationResult>> DoAllAsync(this IServiceManager serviceManager, ServiceOperation operation)
        {
            return serviceManager.DoAllAsync(operation, DefaultTimeout);
        }
    }
}
