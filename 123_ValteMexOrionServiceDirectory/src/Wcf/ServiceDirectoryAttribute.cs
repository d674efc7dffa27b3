/*
 * WCF service behavior that registers the hosted service in the directory after the host opens; it
 * can be applied as an attribute or created from configuration. ApplyDispatchBehavior subscribes
 * to the host's Opened event. The handler removes itself, then starts an asynchronous registration
 * with the service ID, instance version and integration type, and only logs a failure. Validate
 * rejects a host that carries more than one such behavior.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using ValteMex.Logging;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ServiceDirectoryAttribute : Attribute, IServiceBehavior
    {
        private static readonly Log Log = new Log();

        public ServiceDirectoryAttribute(string serviceId)
        {
            // Null and empty IDs are rejected, but a whitespace-only ID passes, unlike in
            // ServiceDirectoryQuery.
            if (string.IsNullOrEmpty(serviceId))
            {
                throw new ArgumentNullException(nameof(serviceId),
                    "Cannot register a service '" + ServiceId + "' in the Directory Service, this is an invalid service ID.");
            }

            ServiceId = serviceId;
        }

        public string ServiceId { get; }

        public Version ServiceInstanceVersion { get; set; }

        public Type IntegrationType { get; set; }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Skip(1).Any() is true only when two or more instances are present, whether they came
            // from the attribute or from configuration.
            if (serviceHostBase.Description.Behaviors.OfType<ServiceDirectoryAttribute>().Skip(1).Any())
            {
                throw new InvalidOperationException("Multiple Service Directory integration behaviors, only one of "
                                                    + $"{nameof(ServiceDirectoryAttribute)} or {nameof(ServiceDirectoryBehaviorElement)} can be used.");
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Registration is deferred to the Opened event instead of happening while dispatch is
            // configured.
            serviceHostBase.Opened += ServiceHostOpened;
        }

        private void ServiceHostOpened(object sender, EventArgs eventArgs)
        {
            var serviceHostBase = (ServiceHostBase)sender;
            // Removing the handler first stops a later Opened event on the same host from starting
            // a second registration.
            serviceHostBase.Opened -= ServiceHostOpened;

            var registrator = new ServiceDirectoryRegistrator(ServiceId, ServiceInstanceVersion, IntegrationType);
            // The task is not awaited. The continuation runs only when the task faults and logs
            // its AggregateException, so a failed registration task is logged instead of rethrown.
            registrator.RegisterAsync(serviceHostBase)
                .ContinueWith(t => Log.Error("Service Directory could not register the service '" + ServiceId + "'.",
                        t.Exception),
                    System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
