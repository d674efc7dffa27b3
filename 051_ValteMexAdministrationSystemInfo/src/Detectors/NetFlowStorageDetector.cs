/*
 * Decides whether NetFlow flow storage sits on another machine by reading an integer flag from the
 * registry, and logs the answer at debug level.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

using System;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class NetFlowStorageDetector : INetFlowStorageDetector
    {
        readonly IRegistryProvider registryProvider;
        readonly ILogger logger;

        public NetFlowStorageDetector(IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.registryProvider = registryProvider;
            this.logger = loggerFactory(GetType());
        }

        public bool IsFlowStorageInstalledRemotely()
        {
            // If the value is missing or unreadable, result stays true, meaning remote. When the
            // value is read, 0 means remote and any other number, such as 1, gives false.
            var score = registryProvider.TryGetValueAsInt32(@"Software\ValteMex\Orion\NetFlow Traffic Analyzer", "IsFlowStorageInstalled", out var remoteInstall);
            var result = true;
            if (score)
            {
                result = remoteInstall == 0;
            }

            logger.Debug($"Is Flow Storage Installed Remotely - {result}");

            return result;
        }
    }
}
