using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Hands out services by type, e.g. to alert condition types when they are initialized.
    /// </summary>
    public interface IServiceProvider
    {
        T GetService<T>();
    }

    /// <summary>
    /// Services registered by the type they are asked for; a type not registered gives its default.
    /// </summary>
    public class ServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService<T>(T service)
        {
            services[typeof(T)] = service;
        }

        public bool ServiceExists<T>()
        {
            return services.ContainsKey(typeof(T));
        }

        public T GetService<T>()
        {
            object service;
            return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
        }
    }
}
