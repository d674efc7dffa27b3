using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TinyIoC;

namespace ValteMex.Orion.Licensing.ObjectsCreation
{
    /// <summary>
    /// Constructor-injection container behind <see cref="IIoCContainer"/>. A type without a binding
    /// is built from its public constructor with the most parameters that can all be supplied, from
    /// the named parameters first and the bindings second; an interface without a binding throws
    /// <see cref="TypeResolutionException"/>.
    /// </summary>
    internal sealed class IoCContainer : IIoCContainer
    {
        private readonly IoCContainer _parent;
        private readonly SafeDictionary<string, Func<IoCContainer, IDictionary<string, object>, object>> _bindings
            = new SafeDictionary<string, Func<IoCContainer, IDictionary<string, object>, object>>();

        public IoCContainer() : this(null) { }

        private IoCContainer(IoCContainer parent)
        {
            _parent = parent;
        }

        public IIoCContainer GetChildContainer() => new IoCContainer(this);

        public T Get<T>() where T : class => Get<T>(new Dictionary<string, object>());

        public T Get<T>(IDictionary<string, object> parameters) where T : class
            => (T)Resolve(typeof(T), parameters ?? new Dictionary<string, object>());

        public bool TryGet<T>(string name, out T resolved) where T : class
        {
            var binding = Find(Key(typeof(T), name));
            resolved = binding == null ? null : (T)binding(this, new Dictionary<string, object>());
            return resolved != null;
        }

        public void BindAsSingleton<TService, TImplementation>() where TService : class where TImplementation : class, TService
        {
            var instance = new Lazy<object>(() => Construct(typeof(TImplementation), new Dictionary<string, object>()));
            _bindings[Key(typeof(TService))] = (c, p) => instance.Value;
        }

        public void BindAsSingleton<TService>() where TService : class => BindAsSingleton<TService, TService>();

        public void BindToConstant<TService>(TService constant) where TService : class => _bindings[Key(typeof(TService))] = (c, p) => constant;

        public void BindToConstant<TService>(TService constant, string name) where TService : class => _bindings[Key(typeof(TService), name)] = (c, p) => constant;

        public void Bind<TService>() where TService : class => Bind<TService, TService>();

        public void Bind<TService, TImplementation>() where TService : class where TImplementation : class, TService
            => _bindings[Key(typeof(TService))] = (c, p) => c.Construct(typeof(TImplementation), p);

        public void Bind<TService, TImplementation>(string name) where TService : class where TImplementation : class, TService
            => _bindings[Key(typeof(TService), name)] = (c, p) => c.Construct(typeof(TImplementation), p);

        public void BindToMethod<TService>(Func<IIoCContainer, TService> bindFunc) where TService : class
            => _bindings[Key(typeof(TService))] = (c, p) => bindFunc(c);

        public void Dispose()
        {
            _bindings.Dispose();
        }

        private static string Key(Type type, string name = null) => type.AssemblyQualifiedName + "|" + name;

        private Func<IoCContainer, IDictionary<string, object>, object> Find(string key)
        {
            for (var container = this; container != null; container = container._parent)
            {
                if (container._bindings.TryGetValue(key, out var binding))
                    return binding;
            }
            return null;
        }

        private object Resolve(Type type, IDictionary<string, object> parameters)
        {
            var binding = Find(Key(type));
            if (binding != null)
                return binding(this, parameters);
            return Construct(type, parameters);
        }

        private bool CanResolve(Type type)
        {
            return Find(Key(type)) != null || (type.IsClass && !type.IsAbstract && type != typeof(string));
        }

        private object Construct(Type type, IDictionary<string, object> parameters)
        {
            if (type.IsInterface || type.IsAbstract)
                throw new TypeResolutionException(type, "no binding");

            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => parameters.ContainsKey(p.Name) || p.IsOptional || CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new TypeResolutionException(type, "no constructor whose parameters can be supplied");

            // Named parameters are handed to this constructor only; its own dependencies are built
            // without them.
            var arguments = constructor.GetParameters()
                .Select(p => parameters.ContainsKey(p.Name) ? parameters[p.Name]
                    : CanResolve(p.ParameterType) ? Resolve(p.ParameterType, new Dictionary<string, object>())
                    : p.DefaultValue)
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }

    /// <summary>
    /// Thrown when the container can neither find a binding for a type nor build it.
    /// </summary>
    [Serializable]
    internal class TypeResolutionException : Exception
    {
        public TypeResolutionException(Type type, string reason)
            : base($"Can't resolve '{type}': {reason}.") { }
    }
}
