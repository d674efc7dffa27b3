/*
 * Hosts a given instance on one endpoint using the shared job engine binding, with certificate
 * service credentials to match the clients; the host is returned unopened.
 */
using System;
using System.ServiceModel;

using ValteMex.Orion.Channels.Security;

namespace ValteMex.JobEngine.Client
{
	public class NetTcpServiceHostFactory : IServiceHostFactory
	{
		public ServiceHost CreateServiceHost<T>(T instance, Uri address)
		{
			var serviceHost = new ServiceHost(instance);
			serviceHost.AddServiceEndpoint(typeof(T), BindingHelper.JobEngineBinding(), address);
			serviceHost.Credentials.ConfigureCertificateAuthentication();

			return serviceHost;
		}

	}
}
