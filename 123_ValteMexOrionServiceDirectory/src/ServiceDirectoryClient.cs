/*
 * Holds one process-wide directory client, built by the client factory on the first read of
 * Instance.
 */
using System;
using System.Threading;
using ValteMex.ApiProxyFactory.ServiceDirectory;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory
{
    public static class ServiceDirectoryClient
    {
        /// <summary>
        /// ExecutionAndPublication lets only one thread run the factory while the others wait; if
        /// the factory throws, Lazy caches that exception and rethrows it on every later read.
        /// </summary>
        private static readonly Lazy<IServiceDirectoryClient> LazyInstance = new Lazy<IServiceDirectoryClient>(CreateClientInstance, LazyThreadSafetyMode.ExecutionAndPublication);

        public static IServiceDirectoryClient Instance => LazyInstance.Value;

        private static IServiceDirectoryClient CreateClientInstance()
        {
            var factory = new ServiceDirectoryClientFactory();

            return factory.Create();
        }
    }
}
