/*
 * Builds business-layer clients whose calls go through a pooling interceptor. Each Create overload
 * configures a CoreBusinessLayerProxy with a host, port, binding, exception callback and fallback
 * flag. GetProxy then wraps that proxy in a Castle interface proxy that has its own
 * CoreBusinessLayerProxyPoolInterceptor. The engine-based overloads first read the host and port
 * from the Engines table, and they return null when that lookup finds no row or fails. The pool
 * size is read once per process.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Castle.DynamicProxy;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System.Data.SqlClient;
using System.Data;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	public class CoreBusinessLayerProxyPoolCreator : ICoreBusinessLayerProxyCreator
    {
        private static readonly Log _log = new Log();
        private static ICoreBusinessLayer emptyBL;
        private static int poolSize = 0;
        private static ProxyGenerator generator = new ProxyGenerator(true);
        private TimeSpan? sendTimeout;

        static CoreBusinessLayerProxyPoolCreator()
        {
            // The pool size comes from the CoreBLProxyPoolSize app setting. A missing, non-numeric
            // or below-1 value gives 10, and anything above 100 is capped. For example, "abc" and
            // "0" give 10, and "250" gives 100.
            if (!int.TryParse(ConfigurationManager.AppSettings["CoreBLProxyPoolSize"], out poolSize) || poolSize < 1)
            {
                poolSize = 10;
            }

            if (poolSize > 100)
            {
                poolSize = 100;
            }

            // A target-less interface proxy, created once, that every CoreBusinessLayerProxy built
            // by GetProxy receives in its constructor.
            emptyBL = (ICoreBusinessLayer)generator.CreateInterfaceProxyWithoutTarget(typeof(ICoreBusinessLayer),
                                                                                           new CoreBusinessLayerProxyPoolInterceptor(poolSize));
        }

		public CoreBusinessLayerProxyPoolCreator()
		{
		}

        /// <summary>
        /// The timeout is copied into every proxy built by this instance; the pooling interceptor
        /// then makes it part of the pool key.
        /// </summary>
        public CoreBusinessLayerProxyPoolCreator(TimeSpan sendTimeout)
        {
            this.sendTimeout = sendTimeout;
        }

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate)
		{
			// Empty host and port make the interceptor use the local machine name and its default
			// port. Fallback to any business-layer service is on.
			return GetProxy(string.Empty, string.Empty, null, exceptionDelegate, true);
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, TransferModeEnum transferMode)
		{
			return GetProxy(string.Empty, string.Empty, CoreBusinessLayerProxy.GetBindingForTransferMode(transferMode), exceptionDelegate, true);
		}
		
		public ICoreBusinessLayer Create(Binding binding, HandleBusinessLayerException exceptionDelegate)
        {
	        return GetProxy(string.Empty, string.Empty, binding, exceptionDelegate, true);
        }

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId)
		{
			// Null when the engine has no row or the query fails, and the caller then gets null
			// instead of a proxy.
			Tuple<string, string> hostNamePort = GetHostNameAndPortForEngine(engineId);
			return hostNamePort != null ? GetProxy(hostNamePort.Item1, hostNamePort.Item2, null, exceptionDelegate, true) : null;
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny)
		{
			Tuple<string, string> hostNamePort = GetHostNameAndPortForEngine(engineId);
			// Same as the overload above, but the caller chooses whether fallback to another
			// business-layer service is allowed.
			return hostNamePort != null ? GetProxy(hostNamePort.Item1, hostNamePort.Item2, null, exceptionDelegate, fallbackToAny) : null;
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny, TransferModeEnum transferMode)
		{
			Binding binding = CoreBusinessLayerProxy.GetBindingForTransferMode(transferMode);
			Tuple<string, string> hostNamePort = GetHostNameAndPortForEngine(engineId);
			return hostNamePort != null ? GetProxy(hostNamePort.Item1, hostNamePort.Item2, binding, exceptionDelegate, fallbackToAny) : null;
		}

        /// <summary>
        /// Every proxy gets its own interceptor instance, but all of them share the process-wide
        /// connection pool through CoreBLWCFConnectionPool.
        /// </summary>
        private ICoreBusinessLayer GetProxy(string host, string port, Binding binding, HandleBusinessLayerException exceptionDelegate, bool fallbackToAny)
        {
			CoreBusinessLayerProxy coreLayerProxy = new CoreBusinessLayerProxy(emptyBL, exceptionDelegate);
			coreLayerProxy.Binding = binding;
            coreLayerProxy.SendTimeout = this.sendTimeout;
			coreLayerProxy.Host = host;
			coreLayerProxy.Port = port;
			coreLayerProxy.FallbackToAnyBLService = fallbackToAny;

            // The result implements ICoreBusinessLayer; every call on it goes through the
            // interceptor before reaching coreLayerProxy.
            return (ICoreBusinessLayer)generator.CreateInterfaceProxyWithTargetInterface(typeof(ICoreBusinessLayer),
                                                                                            coreLayerProxy,
                                                                                            new CoreBusinessLayerProxyPoolInterceptor(poolSize));
        }

		private Tuple<string, string> GetHostNameAndPortForEngine(int engineId)
		{
			Tuple<string, string> returnValues = null;
			try
			{
				string host = string.Empty;
                string port = string.Empty;
                // TOP 1 with ORDER BY servertype picks one row when an engine ID matches several;
                // NOLOCK reads without taking shared locks.
                using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT TOP 1 ServerName, BusinessLayerPort FROM dbo.Engines WITH(NOLOCK) WHERE EngineId = @engineId ORDER BY servertype"))
                {
                    cmd.Parameters.AddWithValue("@engineId", engineId);

                    using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                    {
                        if (reader.Read())
                        {
                            host = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, "ServerName");
                            // The port is read as an integer but returned as text, since the proxy
                            // stores Port as a string.
                            port = ValteMex.Orion.Common.DatabaseFunctions.GetInt32(reader, "BusinessLayerPort").ToString();
							_log.DebugFormat("Reading params from the database: host = {0} port = {1}", host, port);
                        }
						else
						{
							// No engine with this ID: returns null before a tuple is built.
							return null;
						}
                    }
                }

				returnValues = new Tuple<string, string>(host, port);
			}
			catch (Exception ex)
			{
				// Database errors are logged and swallowed, so the method returns null.
				_log.Error(ex);
			}

			return returnValues;
		}
	}
}
