/*
 * Creates connected Core business layer API proxies through the service directory. CreateProxy
 * turns the requested engine into a queue of candidate engines and tries them in order. For each
 * candidate it builds a ServiceDirectoryQuery whose channel-factory callback sets the configured
 * binding, certificate credentials and send timeout, and then it checks the connection with
 * CheckBLConnection. A failed candidate is skipped while others remain. The last failure is
 * rethrown, and an empty candidate list ends in ApiProxyException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.Logging;
using System.ServiceModel.Security;
using System.ServiceModel.Description;
using ValteMex.ServiceDirectory.Client.Contract;
using ValteMex.Orion.Channels.Security;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	internal class CoreBusinessLayerApiProxyFactory : ICoreBusinessLayerApiProxyFactory
	{
		private static readonly Log Log = new Log();

		private readonly IServiceProxyFactory _serviceProxyFactory;
		private readonly ICoreBusinessLayerBindingProvider _bindingProvider;
		private readonly IEngineDAL _engineDal;

		/// <summary>
		/// ExecutionAndPublication means that concurrent first reads of Instance build only one
		/// factory. That factory uses the default service proxy factory, the default binding
		/// provider and a new EngineDAL.
		/// </summary>
		private static readonly Lazy<CoreBusinessLayerApiProxyFactory> LazyInstance = new Lazy<CoreBusinessLayerApiProxyFactory>(() => new CoreBusinessLayerApiProxyFactory(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

		public static ICoreBusinessLayerApiProxyFactory Instance
		{
			get { return LazyInstance.Value; }
		}

		public CoreBusinessLayerApiProxyFactory()
			: this(ServiceProxyFactory.Instance, CoreBusinessLayerBindingProvider.Instance, new EngineDAL())
		{
		}

		public CoreBusinessLayerApiProxyFactory(IServiceProxyFactory serviceProxyFactory, ICoreBusinessLayerBindingProvider bindingProvider, IEngineDAL engineDal)
		{
			// All three dependencies are required, so a null fails here instead of at first use.
			_serviceProxyFactory = serviceProxyFactory ?? throw new ArgumentNullException("serviceProxyFactory");
			_bindingProvider = bindingProvider ?? throw new ArgumentNullException("bindingProvider");
			_engineDal = engineDal ?? throw new ArgumentNullException("engineDal");
		}

		/// <summary>
		/// Use of custom bindings is no more supported. See ICoreBusinessLayerBindingProvider interface
		/// </summary>
		/// <seealso cref="ICoreBusinessLayerBindingProvider"/>
		/// <param name="bindingToUse">Ignored, this value will always be overwritten by ICoreBusinessLayerBindingProvider instance</param>
		[Obsolete("Using custom binding is deprecated. Use ICoreBusinessLayerBindingProvider instead if needed. Obsolete since Core 2018.2, expected to be removed in Core 2020.2")]
		internal CoreBusinessLayerApiProxyFactory(Binding bindingToUse)
			: this()
		{
		}

		public IApiProxy<ICoreBusinessLayer> Create(int engineId, TransferModeEnum transferMode, bool fallbackToAny)
		{
			return CreateProxy(engineId, transferMode, fallbackToAny, null);
		}

		public IApiProxy<ICoreBusinessLayer> Create(int engineId, TransferModeEnum transferMode, bool fallbackToAny, TimeSpan sendTimeout)
		{
			return CreateProxy(engineId, transferMode, fallbackToAny, sendTimeout);
		}

		protected IApiProxy<ICoreBusinessLayer> CreateProxy(int engineId, TransferModeEnum transferMode, bool fallbackToAny, TimeSpan? sendTimeout)
		{
			// The queue is filled right away, so the engine DAL is read before any connection
			// attempt. Example: engine 5 with fallbackToAny true, local engine 3 and primary 1
			// gives the queue 5, 3, 1.
			var targetEngines = new Queue<int>(SelectPossibleTargetEngines(engineId, fallbackToAny));

			while (targetEngines.Count > 0)
			{
				var targetEngineId = targetEngines.Dequeue();

				try
				{
					if (Log.IsTraceEnabled)
					{
						Log.Trace($"Attempting to to connect to Core BL on engine {targetEngineId}");
					}

					return CreateProxy(targetEngineId, transferMode, sendTimeout);
				}
				catch (Exception ex)
				{
					// A failure is swallowed only while candidates remain. The last candidate's
					// exception propagates to the caller.
					if (targetEngines.Count > 0)
					{
						Log.Debug($"Failed to connect to Core BL on engine {targetEngineId}, attempting to fallback to another engine. Error: {ex.Message}");
						continue;
					}

					Log.Debug($"Failed to connect to Core BL on engine {targetEngineId}. Error: {ex.Message}");

					throw;
				}
			}

			// Reached only when no candidate was selected, for example engine 0 with both DAL ids
			// also 0.
			throw new ApiProxyException("No target engine found to connect to");
		}

		protected virtual IEnumerable<int> SelectPossibleTargetEngines(int desiredEngineId, bool fallbackToAny)
		{
			// Zero means no engine, so zeros are dropped and the order stays requested, local,
			// primary. Both DAL lookups run even when the requested id is non-zero.
			var sourceOfPossibleTargetEngines = new[]
			{
				desiredEngineId,
				_engineDal.GetMyEngineId(),
				_engineDal.GetPrimaryEngineId()
			}.Where(x => x != 0);

			if (fallbackToAny)
			{
				var distinctValues = new HashSet<int>();

				// HashSet.Add returns false for ids already seen, so duplicates drop out and first
				// positions are kept. For example, 0, 3, 3 yields only 3.
				foreach (var value in sourceOfPossibleTargetEngines.Where(x => distinctValues.Add(x)))
				{
					yield return value;
				}
			}
			else
			{
				// Without fallback, only the first non-zero id is tried. That is the requested id,
				// or, when it is 0, the local engine, and failing that the primary engine.
				var engineId = sourceOfPossibleTargetEngines.FirstOrDefault();
				if (engineId != 0)
				{
					yield return engineId;
				}
			}
		}

		protected IApiProxy<ICoreBusinessLayer> CreateProxy(int engineId, TransferModeEnum transferMode, TimeSpan? sendTimeout)
		{
			var serviceDirectoryQuery = GetServiceDirectoryQuery(engineId, transferMode, sendTimeout);

			var apiProxy = _serviceProxyFactory.CreateApiProxy<ICoreBusinessLayer>(serviceDirectoryQuery);

			// A verification failure disposes the proxy and rethrows, which lets the caller move
			// on to the next engine.
			VerifyProxyConnection(apiProxy);

			return apiProxy;
		}

		protected virtual ServiceDirectoryQuery GetServiceDirectoryQuery(int engineId, TransferModeEnum transferMode, TimeSpan? sendTimeout)
		{
			var isLocalEngine = IsTargetEngineLocal(engineId);
			// Streaming is requested only for remote engines. A local target always filters for
			// buffered instances, even when Streamed was asked for.
			var isStreamed = (transferMode == TransferModeEnum.Streamed && !isLocalEngine);

			return new ServiceDirectoryQuery("Core.BusinessLayer")
			{
				ServiceLogicalInstanceId = CoreBusinessLayerConfiguration.GetLogicalInstanceId(engineId),
				EngineIdentity = engineId,
				WcfChannelFactoryDecorator = (cf, qr, se) => ChannelFactoryDecorator(cf, qr, se, sendTimeout),
				ServiceInstancePropertyFilters =
				{
					["isStreamed"] = isStreamed
				},
				ConnectionRetryTimeout = TimeSpan.FromSeconds(30),
				ConnectionRetryAttemptDelay = TimeSpan.FromSeconds(10)
			};
		}

		protected virtual bool IsTargetEngineLocal(int engineId)
		{
			if (engineId == 0)
			{
				return false;
			}

			var currentEngineId = _engineDal.GetMyEngineId();
			var slaveIds = _engineDal.GetSlaveEnginesIds(currentEngineId);

			// An engine counts as local when it is this engine or one of its slave engines. Id 0
			// is never local.
			return engineId == currentEngineId || slaveIds.Any(x => engineId == x);
		}

		protected virtual void ChannelFactoryDecorator(ChannelFactory channelFactory, QueryResult queryResult, ServiceEndpoint serviceEndpoint, TimeSpan? sendTimeout)
		{
			if (Log.IsTraceEnabled)
			{
				Log.Trace($"Decorating ApiProxy channel factory for '{channelFactory.Endpoint.Address.Uri}'");
			}

			bool isStreamed;
			// Resolving comes first, so a missing isStreamed property throws before credentials or
			// binding are touched.
			ResolveChannelProperites(queryResult, out isStreamed);

			DecorateCredentials(channelFactory, serviceEndpoint);
			// The binding is chosen from the endpoint's reported isStreamed value, not from the
			// transfer mode the caller asked for.
			DecorateBinding(channelFactory, isStreamed, sendTimeout);
		}

		protected virtual void ResolveChannelProperites(QueryResult queryResult, out bool isStreamed)
		{
			object isStreamedValue;

			if (queryResult.ServiceEndpointProperties.TryGetValue("isStreamed", out isStreamedValue))
			{
				// Convert.ToBoolean accepts a bool or a string such as "true". Other strings
				// throw.
				isStreamed = Convert.ToBoolean(isStreamedValue);
			}
			else
			{
				throw new InvalidOperationException("Missing 'isStreamed' in service endpoint properties");
			}

			if (Log.IsTraceEnabled)
			{
				Log.Trace($"ApiProxy properties: isStreamed={isStreamed}");
			}
		}

		protected virtual void DecorateCredentials(ChannelFactory channelFactory, ServiceEndpoint serviceEndpoint)
		{
			var clientCredentials = channelFactory.Credentials;

			if (clientCredentials == null)
			{
				return;
			}

			clientCredentials.ConfigureCertificateAuthentication();
		}

		protected virtual void DecorateBinding(ChannelFactory channelFactory, bool isStreamed, TimeSpan? sendTimeout)
		{
			var transferMode = (isStreamed) ? TransferModeEnum.Streamed : TransferModeEnum.Buffered;

			if (Log.IsTraceEnabled)
			{
				Log.Trace("Configuring ApiProxy channel factory Binding to use Core.BusinessLayer binding from configuration");
			}

			var binding = _bindingProvider.GetBindingForTransferMode(transferMode);

			// The identity verifier of the endpoint's current SSL element, if there is one, is
			// kept so that replacing the binding does not lose it.
			var currentIdentityVerifier = channelFactory.Endpoint.Binding
				.CreateBindingElements().OfType<SslStreamSecurityBindingElement>().FirstOrDefault()?.IdentityVerifier;

			if (binding != null && currentIdentityVerifier != null)
			{
				// CreateBindingElements returns a fresh collection, so setting the verifier on it
				// has no effect until a CustomBinding is built from those elements. The timeouts,
				// name and namespace are copied over to that CustomBinding.
				var bindingElements = binding.CreateBindingElements();
				
				var sslBindingElement = bindingElements.OfType<SslStreamSecurityBindingElement>().FirstOrDefault();
				if (sslBindingElement != null)
				{
					sslBindingElement.IdentityVerifier = currentIdentityVerifier;

					if (Log.IsTraceEnabled)
					{
						Log.Trace("Rebuilding ApiProxy channel factory Binding to use IdentityVerifier");
					}

					binding = new CustomBinding(bindingElements)
					{
						CloseTimeout = binding.CloseTimeout,
						Name = binding.Name,
						Namespace = binding.Namespace,
						OpenTimeout = binding.OpenTimeout,
						ReceiveTimeout = binding.ReceiveTimeout,
						SendTimeout = binding.SendTimeout
					};
				}
			}
			
			if (binding != null)
			{
				if (Log.IsTraceEnabled)
				{
					Log.Trace("Using updated Binding in ApiProxy channel factory");
				}
				
				// When the provider returns no binding, the endpoint's existing binding stays in
				// place.
				channelFactory.Endpoint.Binding = binding;
			}

			if (sendTimeout.HasValue)
			{
				if (Log.IsTraceEnabled)
				{
					Log.Trace($"Using SendTimeout value {sendTimeout}");
				}

				// Applied last, so an explicit timeout overrides the SendTimeout of whichever
				// binding ended up on the endpoint.
				channelFactory.Endpoint.Binding.SendTimeout = sendTimeout.Value;
			}
		}

		protected virtual void VerifyProxyConnection(IApiProxy<ICoreBusinessLayer> proxy)
		{
			if (Log.IsTraceEnabled)
			{
				Log.Trace("Verifying Core BL proxy connection");
			}

			try
			{
				// A real service call makes an unreachable engine fail here rather than on the
				// caller's first real call.
				proxy.Api.CheckBLConnection();
			}
			catch
			{
				if (Log.IsTraceEnabled)
				{
					Log.Trace("Failed to verify Core BL proxy connection");
				}

				// The proxy is disposed before rethrowing because the caller never receives it.
				proxy.Dispose();

				throw;
			}

			if (Log.IsTraceEnabled)
			{
				Log.Trace("Verified Core BL proxy connection");
			}
		}
	}
}
