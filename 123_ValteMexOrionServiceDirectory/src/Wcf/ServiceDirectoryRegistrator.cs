/*
 * Registers a running WCF service host with the service directory. RegisterAsync gets registration
 * data from an IServiceDirectoryIntegration, which is either built by reflection from the
 * configured type or taken from the host's singleton service instance. If neither is available, it
 * logs a warning and skips registration. It resolves the instance version through a fallback chain
 * and collects the endpoint descriptors once. It then retries the directory call every ten seconds
 * while the directory endpoint cannot be reached.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Description;
using ValteMex.Logging;
using ValteMex.ServiceDirectory.Client;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    internal class ServiceDirectoryRegistrator
    {
        private static readonly Log Log = new Log();

        private readonly string serviceId;
        private readonly Version serviceInstanceVersion;
        /// <summary>
        /// Optional; when null, the host's singleton service instance is consulted instead.
        /// </summary>
        private readonly Type integrationType;

        public ServiceDirectoryRegistrator(string serviceId, Version serviceInstanceVersion, Type integrationType)
        {
            this.serviceId = serviceId;
            this.serviceInstanceVersion = serviceInstanceVersion;
            this.integrationType = integrationType;
        }

        /// <summary>
        /// Completes only after registration succeeds or is skipped; exceptions other than
        /// EndpointNotFoundException, from the integration or the client, propagate to the caller.
        /// </summary>
        public async Task RegisterAsync(ServiceHostBase serviceHost)
        {
            Log.InfoFormat("Service '{0}' is running, registering in the Directory Service.", serviceId);

            IServiceDirectoryIntegration integration = null;

            // The type checks run before construction, so a misconfigured type fails with a
            // descriptive message instead of a reflection error.
            if (integrationType != null)
            {
                if (!typeof(IServiceDirectoryIntegration).IsAssignableFrom(integrationType))
                {
                    throw new InvalidOperationException(string.Format("RegistrationType is expected to implement '{0}.", typeof(IServiceDirectoryIntegration)));
                }

                if (integrationType.IsAbstract)
                {
                    throw new InvalidOperationException(string.Format("RegistrationType '{0}' cannot be an abstract class.",
                        integrationType));
                }

                // Open generic types such as Foo<T> cannot be instantiated, while a closed type
                // such as Foo<int> passes this check.
                if (integrationType.ContainsGenericParameters)
                {
                    throw new InvalidOperationException(string.Format("RegistrationType '{0}' cannot be a generic class.",
                        integrationType));
                }

                object[] integrationConstructorArguments;

                // A constructor taking ServiceDescription is preferred over a parameterless one,
                // and non-public constructors are accepted in both cases.
                if (integrationType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance,
                        null,
                        new[] { typeof(ServiceDescription) }, null) != null)
                {
                    integrationConstructorArguments = new object[] { serviceHost.Description };
                }
                else if ((integrationType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, Type.EmptyTypes, null) != null))
                {
                    // Null arguments make Activator choose the parameterless constructor.
                    integrationConstructorArguments = null;
                }
                else
                {
                    throw new InvalidOperationException(string.Format("RegistrationType '{0}' is expected to have a constructor " +
                                                                      "with a single {1} parameter or a parameterless constructor.", integrationType, typeof(ServiceDescription).FullName));
                }

                integration = (IServiceDirectoryIntegration) Activator.CreateInstance(integrationType,
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance,
                    null, integrationConstructorArguments, null);
            }

            // Still null here only when no integration type was configured, letting a service
            // object that implements the interface supply its own data.
            if (integration == null)
            {
                // SingletonInstance exists only on ServiceHost, so other ServiceHostBase kinds, or
                // hosts without a singleton, give null here.
                integration = (serviceHost as ServiceHost)?.SingletonInstance as IServiceDirectoryIntegration;
            }

            if (integration == null)
            {
                Log.WarnFormat("No Service Directory registration data provided for a service "+serviceHost.Description.ConfigurationName+", skipping.");
                return;
            }

            string logicalInstanceId = integration.ServiceLogicalInstanceId;

            Version instanceVersion = integration.ServiceInstanceVersion ?? serviceInstanceVersion ?? CreateDefaultServiceInstanceVersion(serviceHost);

            // ToList evaluates the descriptors once, so every retry sends the same list.
            var endpointDescriptors = integration.GetServiceEndpointDescriptors(serviceHost.Description).ToList();

            bool registered = false;

            // Only EndpointNotFoundException is retried, with a ten-second wait after each failure
            // and no limit on attempts.
            while (!registered)
            {
                try
                {
                    await ServiceDirectoryClient.Instance.RegisterAsync(serviceId, logicalInstanceId, instanceVersion, endpointDescriptors);

                    registered = true;
                }
                catch (EndpointNotFoundException)
                {
                    Log.WarnFormat("Service Directory not available, retrying registering the service '{0}' in 10 seconds.", serviceId);
                    await Task.Delay(TimeSpan.FromSeconds(10));
                }
            }
        }

        /// <summary>
        /// Used as the last fallback: the version of the assembly that declares the service type.
        /// </summary>
        private static Version CreateDefaultServiceInstanceVersion(ServiceHostBase serviceHost)
        {
            var serviceTypeAssemblyName = serviceHost.Description.ServiceType.Assembly.GetName();
            return serviceTypeAssemblyName.Version;
        }
    }
}
