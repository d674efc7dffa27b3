using System;
using System.Collections.Generic;

namespace ValteMex.VIM.Common
{
    /// <summary>
    /// The services (data access) that the host registers for the virtualization plug-ins, one
    /// instance per type.
    /// </summary>
    public class ServiceContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddOrReplace(Type type, object service)
        {
            lock (services)
            {
                services[type] = service;
            }
        }

        public object Get(Type type)
        {
            lock (services)
            {
                object service;
                return services.TryGetValue(type, out service) ? service : null;
            }
        }
    }

    /// <summary>
    /// The process-wide container the plug-ins look their services up in.
    /// </summary>
    public static class ServiceLocator
    {
        private static ServiceContainer container = new ServiceContainer();

        public static void Initialize(ServiceContainer serviceContainer)
        {
            container = serviceContainer ?? throw new ArgumentNullException(nameof(serviceContainer));
        }

        public static void AddOrReplaceService<T>(T service)
        {
            container.AddOrReplace(typeof(T), service);
        }

        public static T GetService<T>() where T : class
        {
            return container.Get(typeof(T)) as T;
        }
    }
}
