/*
 * Routes channel acquisition and release to one internal pool per API type, created on first use
 * and keyed by typeof(TApi). All internal pools share the endpoint descriptor provider and the
 * protocol map filled by the constructor, which keys each protocol support by its connection type.
 * Dispose disposes every internal pool created so far.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using ValteMex.ApiProxyFactory;

namespace ValteMex.ApiProxyFactory
{
	public class RootPool<TServiceDescriptor> : IApiChannelPool<TServiceDescriptor>, IDisposable
	{
		private readonly IEndpointDescriptorProvider<TServiceDescriptor> endpointDescriptorProvider;

		private readonly ConcurrentDictionary<string, IProtocolSupport> _protocolSupportMap = new ConcurrentDictionary<string, IProtocolSupport>();
		private readonly ConcurrentDictionary<Type, IDisposable> _globalPoolsMap = new ConcurrentDictionary<Type, IDisposable>();

		public string FriendlyName { get; } = nameof(RootPool<TServiceDescriptor>);

		public RootPool(IEndpointDescriptorProvider<TServiceDescriptor> endpointDescriptorProvider, IEnumerable<IProtocolSupport> protocolSupport)
		{
			this.endpointDescriptorProvider = endpointDescriptorProvider ?? throw new ArgumentNullException(nameof(endpointDescriptorProvider));

			if (protocolSupport == null)
				throw new ArgumentNullException(nameof(protocolSupport));

			foreach (var p in protocolSupport)
			{
				if (p == null)
					throw new ArgumentNullException(nameof(protocolSupport), "One of passed values is null");

				// GetOrAdd returns the already registered instance; the same object passed twice
				// is accepted, while a different object with the same connection type throws.
				var alreadyExisted = this._protocolSupportMap.GetOrAdd(p.ConnectionType, p);
				if (alreadyExisted != p)
					throw new InvalidOperationException($"Protocol with connection type '{p.ConnectionType}' was already registered by '{alreadyExisted.GetType().FullName}'. Current protocol definition is '{p.GetType().FullName}'.");
			}
		}

		/// <summary>
		/// Flattens the protocols supported by every provider into one sequence; a null provider
		/// list reaches the main constructor as null and throws there.
		/// </summary>
		public RootPool(IEndpointDescriptorProvider<TServiceDescriptor> endpointDescriptorProvider, IEnumerable<IProtocolSupportProvider> protocolSupportProvider)
			: this(endpointDescriptorProvider, protocolSupportProvider?.SelectMany(x => x?.GetSupportedProtocols()))
		{
		}

		public ApiChannel<TApi> Acquire<TApi>(TServiceDescriptor serviceDescriptor)
			where TApi : class
		{
			return GetRootPool<TApi>().Acquire(serviceDescriptor);
		}

		public void Release<TApi>(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason)
			where TApi : class
		{
			GetRootPool<TApi>().Release(apiChannel, reason);
		}

		private RootPoolInternal<TApi, TServiceDescriptor> GetRootPool<TApi>() where TApi : class
		{
			RootPoolInternal<TApi, TServiceDescriptor> newlyCreatedPool = null;
			try
			{
				// The factory may run on a thread that loses the race to add; its pool is then not
				// the stored one and is disposed, as it also is when anything throws.
				RootPoolInternal<TApi, TServiceDescriptor> disposable = (RootPoolInternal<TApi, TServiceDescriptor>)this._globalPoolsMap.GetOrAdd(typeof(TApi), t =>
				{
					newlyCreatedPool = new RootPoolInternal<TApi, TServiceDescriptor>(endpointDescriptorProvider, this._protocolSupportMap);
					return newlyCreatedPool;
				});
				if (disposable != newlyCreatedPool)
					newlyCreatedPool?.Dispose();

				return disposable;
			}
			catch
			{
				newlyCreatedPool?.Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			// Each pool is disposed and then the map is cleared, so later calls create fresh
			// pools.
			foreach (var p in _globalPoolsMap)
				p.Value.Dispose();

			_globalPoolsMap.Clear();
		}
	}
}
