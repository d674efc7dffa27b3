using ValteMex.ServiceDirectory.Client.Contract;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Logging;
using System.Collections.Generic;
using ValteMex.Orion.ServiceDirectory.Wcf;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <summary>
	/// Base business layer class for all Service Directory integrated instances.
	/// </summary>
	/// <typeparam name="T">type of instance</typeparam>
	public abstract class BusinessLayerServiceInstanceBase<T> where T : class, IServiceDirectoryIntegration
	{
		/// <summary>
		/// Static fields in a generic class exist once per constructed type, so each T gets its own
		/// logger.
		/// </summary>
		private static readonly Log Log = new Log();

		/// <summary>
		/// BusinessLayerServiceInstanceBase constructor
		/// </summary>
		/// <param name="engineId">System ID of polling engine</param>
		/// <param name="engineName">The name of this polling engine</param>
		/// <param name="serviceInstance">instance of service</param>
		/// <param name="serviceHost">host of instance</param>
		/// <param name="serviceDirectoryClient">instance of service directory client</param>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="engineName"/> is null. 
		/// 	<br/>-- OR --<br/>
		/// 	<paramref name="serviceInstance"/> is null. 
		/// 	<br/>-- OR --<br/>
		/// 	<paramref name="serviceHost"/> is null. 
		/// 	<br/>-- OR --<br/>
		/// 	<paramref name="serviceDirectoryClient"/> is null.
		/// </exception>
		protected BusinessLayerServiceInstanceBase(int engineId, string engineName, T serviceInstance, ServiceHostBase serviceHost, IServiceDirectoryClient serviceDirectoryClient)
		{
			// engineId is not checked; the other arguments must not be null.
			EngineId = engineId;
			EngineName = engineName ?? throw new ArgumentNullException("engineName");
			ServiceInstance = serviceInstance ?? throw new ArgumentNullException("serviceInstance");
			ServiceHost = serviceHost ?? throw new ArgumentNullException("serviceHost");
			ServiceDirectoryClient = serviceDirectoryClient ?? throw new ArgumentNullException("serviceDirectoryClient");
		}

		/// <summary>
		/// EngineId
		/// </summary>
		public int EngineId { get; }

		/// <summary>
		/// EngineName
		/// </summary>
		public string EngineName { get; }

		/// <summary>
		/// Method should return service id
		/// </summary>
		protected abstract string ServiceId { get; }

		/// <summary>
		/// Method should return service logical instance id
		/// </summary>
		protected abstract string ServiceLogicalInstanceId { get; }

		/// <summary>
		/// ServiceInstance getter
		/// </summary>
		protected T ServiceInstance { get; }

		/// <summary>
		/// ServiceInstance ServiceHost
		/// </summary>
		protected ServiceHostBase ServiceHost { get; }

		/// <summary>
		/// Service Directory Client
		/// </summary>
		protected IServiceDirectoryClient ServiceDirectoryClient { get; }

		/// <summary>
		/// Can be overriden to append version coming from SD operational data.
		/// </summary>
		protected virtual Version ServiceInstanceVersion => ServiceInstance.ServiceInstanceVersion;

		/// <summary>
		/// Returns service endpoints
		/// </summary>
		protected virtual IEnumerable<ServiceEndpointDescriptor> GetServiceEndpointDescriptors()
		{
			// Reads the host description at call time, so endpoints added to the host after
			// registering are not included.
			return ServiceInstance.GetServiceEndpointDescriptors(ServiceHost.Description);
		}

		/// <summary>
		/// Method is called as an async operation during register
		/// </summary>
		public async Task RegisterAsync()
		{
			// ServiceId and ServiceLogicalInstanceId are read for the log and again for the call,
			// so overrides should return the same value each time.
			Log.Info($"Registering to service directory, ServiceId: {ServiceId}, ServiceLogicalInstanceId: {ServiceLogicalInstanceId}");

			// Inside an async method, an exception thrown by an override here surfaces through the
			// returned task, not at the call.
			IEnumerable<ServiceEndpointDescriptor> endpointDescriptors = GetServiceEndpointDescriptors();

			await ServiceDirectoryClient.RegisterAsync(ServiceId, ServiceLogicalInstanceId, ServiceInstanceVersion, endpointDescriptors);
		}

		/// <summary>
		/// Method is called as an async operation during unregister
		/// </summary>
		public async Task UnregisterAsync()
		{
			Log.Info($"Unregistering ServiceId: {ServiceId}, ServiceLogicalInstanceId: {ServiceLogicalInstanceId}");
			await Task.FromResult(0);
		}
	}
}
