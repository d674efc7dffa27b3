/*
 * Builds proxies to the log management business layer service, found through the service directory
 * by engine. Every Create overload ends in Create(int). That method resolves the engine id: the
 * given id, else this machine's engine, else the primary engine. It then builds a directory query
 * with a channel decorator that sets up certificate credentials and asks the shared service proxy
 * factory for the proxy. A single lazily created instance is exposed through Instance.
 */
using System;
using System.ServiceModel;
using System.Threading;
using ValteMex.Orion.ServiceDirectory;
using System.ServiceModel.Description;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.LogMgmt.Contract;
using ValteMex.Logging;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.LogMgmt.BusinessLayerProxy
{
    public class LogMgmtBusinessLayerProxyFactory : ILogMgmtBusinessLayerProxyFactory
    {
        public static ILogMgmtBusinessLayerProxyFactory Instance => lazy.Value;

        private LogMgmtBusinessLayerProxyFactory()
        {
        }

        public IApiProxy<ILogMgmtBusinessLayerService> Create()
        {
            // Engine id 0 is not a real engine; GetFinalEngineId turns it into the local or
            // primary engine id.
            return Create(engineId: 0);
        }

        public IApiProxy<ILogMgmtBusinessLayerService> Create(int engineId)
        {
            return ServiceProxyFactory.Instance.CreateApiProxy<ILogMgmtBusinessLayerService>(GetServiceDirectoryQuery(engineId));
        }

        public IApiProxy<ILogMgmtBusinessLayerService> Create(int engineId, bool fallbackToDefault)
        {
            // Only an InvalidOperationException leads to the retry; any other exception passes
            // straight to the caller.
            try 
            {
                return Create(engineId);
            }
            catch (InvalidOperationException)
            {
                if (fallbackToDefault)
                {
                    // The retry goes to the local or primary engine; if it also fails, its
                    // exception reaches the caller instead of the first one.
                    return Create(engineId: 0);
                }

                throw;
            }
        }

        private ServiceDirectoryQuery GetServiceDirectoryQuery(int engineId)
        {
            #pragma warning disable 618
            int localEngineId = EngineDAL.GetMyEngineId();
            #pragma warning restore 618
            // Example: engineId 7 gives "engine:7"; engineId 0 on a machine whose engine id is 3
            // gives "engine:3"; if that local id is also 0 or less, the primary engine id is used.
            int finalEngineId = GetFinalEngineId(engineId, localEngineId);

            return new ServiceDirectoryQuery("OLM.BusinessLayer")
            {
                ServiceLogicalInstanceId = $"engine:{finalEngineId}",
                WcfChannelFactoryDecorator = ChannelFactoryDecorator
            };
        }

        private static int GetFinalEngineId(int engineId, int localEngineId)
        {
            if (engineId <= 0)
            {
                return GetLocalOrPrimaryEngineId(localEngineId);
            }
            else
            {
                return engineId;
            }
        }

        private static int GetLocalOrPrimaryEngineId(int localEngineId)
        {
            if (localEngineId <= 0)
            {                
                #pragma warning disable 618
                return EngineDAL.GetPrimaryEngineId();
                #pragma warning restore 618
            }
            else
            {
                return localEngineId;
            }
        }

        private void ChannelFactoryDecorator(ChannelFactory channelFactory, QueryResult queryResult, ServiceEndpoint serviceEndpoint)
        {
            // Without credentials the channel factory is left unchanged and only a warning is
            // logged, so no certificate authentication is set up.
            if (channelFactory.Credentials != null)
            {
                channelFactory.Credentials.ConfigureCertificateAuthentication();
            }
            else
            {
                log.Warn("No credentials");
            }
        }

        private static readonly Log log = new Log();
        /// <summary>
        /// ExecutionAndPublication lets only one thread run the private constructor, so every
        /// caller of Instance shares one factory.
        /// </summary>
        private static readonly Lazy<ILogMgmtBusinessLayerProxyFactory> lazy = new Lazy<ILogMgmtBusinessLayerProxyFactory>(
            valueFactory : () => new LogMgmtBusinessLayerProxyFactory(),
            mode : LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
