/*
 * Base for plugin managers. Subclasses supply PluginAssemblies, and this class scans them for
 * types assignable to a plugin type, optionally orders those types with a DirectedAcyclicGraph,
 * and builds instances through a Castle Windsor container. Each instance request gets a fresh
 * container, made a child of the optional extra container that Register fills, so registrations
 * made there are visible to every request. An AssemblyResolver built from the constructor's path
 * is attached to AssemblyResolve only while plugin assemblies are scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.Interfaces;
using ValteMex.Pluggability.IoC;
using Microsoft.Extensions.Logging;

namespace ValteMex.Pluggability
{
    public abstract class PluginManager : IPluginManager
    {
        public abstract IEnumerable<Assembly> PluginAssemblies { get; }

        /// <summary>
        /// A null or empty path throws here, before any resolver is created.
        /// </summary>
        public PluginManager(string pathToPlugins)
        {
            if (String.IsNullOrEmpty(pathToPlugins))
                throw new ArgumentNullException(nameof(pathToPlugins));

            assemblyResolver = new AssemblyResolver(pathToPlugins);
        }

        public IList<TPlugin> GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph)
            where TPlugin : class
        {
            return GetPluginInstances<TPlugin>(directedAcyclicGraph, null);
        }

        /// <summary>
        /// Only public, non-abstract, closed types assignable to TPlugin are instantiated, in
        /// topological order when a graph is given. A type already registered in either container
        /// is resolved without being registered again. A registration failure is only logged, and
        /// the resolve is still attempted. Any exception is logged and rethrown, so no partial list
        /// is returned, and the container is disposed when the method returns.
        /// </summary>
        public IList<TPlugin> GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph,
            IEnumerable<KeyValuePair<object, object>> ctorArguments) where TPlugin : class
        {
            IList<TPlugin> retValue = new List<TPlugin>();

            using (var container = GetWindsorContainer())
            {
                try
                {
                    // Keys and values are copied into Windsor arguments one pair at a time; a null
                    // sequence gives empty arguments.
                    Arguments args = GetWindsorCtorArguments(ctorArguments);

                    // Within the IoC container, we want to rely on the registered types and allow
		            // the IoC container to make its own decisions. Registering PluginContainer as an
		            // interface just returns us instances of the types we are trying to setup.
                    foreach (var type in GetPluginTypes(typeof(TPlugin), false, true, directedAcyclicGraph))
                    {
                        // Can't associate instances with open generics.
                        if (!type.IsGenericTypeDefinition)
                        {
                            // Generic instances that allocate from types we already have
                            if (!container.Kernel.HasComponent(type))
                            {
                                if (extraRegistrationContainer == null || !extraRegistrationContainer.Kernel.HasComponent(type))
                                {
                                    try
                                    {
                                        container.Register(Component.For(type));
                                    }
                                    catch (ComponentRegistrationException e)
                                    {
                                        Log?.LogWarning($"A ComponentRegistrationException occurred for {type}.  Error: {e}");
                                    }
                                }
                            }

                            TPlugin instance = (TPlugin)container.Resolve(type, args);
                            retValue.Add(instance);
                        }
                    }

                    return retValue;
                }
                catch (Exception e)
                {
                    Log?.LogError(e,
                    "There was an issue during plugin discovery. " +
                    "Maybe you have 2 types that have the same name and namespace, but are in different plugins?  " +
                    "Plugins are not loaded correctly.");
                    throw e;
                }
            }
        }

        /// <summary>
        /// The public type queries include abstract types and interfaces, and pluginType itself if
        /// it lives in a plugin assembly, since IsAssignableFrom holds for a type and itself. The
        /// non-public variant keeps only types that are neither public nor nested public.
        /// </summary>
        public IList<Type> GetPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            return GetPluginTypes(pluginType, true, true, directedAcyclicGraph);
        }

        public IList<Type> GetNonPublicPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            return GetPluginTypes(pluginType, true, false, directedAcyclicGraph);
        }

        public TPlugin CreateInstance<TPlugin>(Type type)
        {
            return CreateInstance<TPlugin>(type, null);
        }

        /// <summary>
        /// Before resolving, every public non-abstract type assignable to TPlugin is registered as
        /// transient in the new container. The requested type is therefore expected to be one of
        /// those or to be registered in the extra container, and the result is cast to TPlugin.
        /// </summary>
        public TPlugin CreateInstance<TPlugin>(Type type, IEnumerable<KeyValuePair<object, object>> ctorArguments)
        {
            using (var container = GetWindsorContainer())
            {
                try
                {
                    RegisterWithContainerForInstance(typeof(TPlugin), container, false, true);
                    if (ctorArguments == null)
                    {
                        return (TPlugin)container.Resolve(type);
                    }

                    Arguments args = GetWindsorCtorArguments(ctorArguments);
                    return (TPlugin)container.Resolve(type, args);
                }
                catch (Exception e)
                {
                    Log?.LogError(e, $"Unable to convert {type.FullName} into an instance.");
                    throw e;
                }
            }
        }

        /// <summary>
        /// The extra container is created on first use and keeps its registrations for the life of
        /// this manager; later containers from GetWindsorContainer see them through their parent.
        /// </summary>
        public void Register(params IRegistration[] registrations)
        {
            if (extraRegistrationContainer == null)
            {
                extraRegistrationContainer = new WindsorContainer();
            }
            extraRegistrationContainer.Register(registrations);
        }

        /// <summary>
        /// Reports only registrations made through Register, not the types registered inside each
        /// call.
        /// </summary>
        public bool IsRegistered(Type type)
        {
            return extraRegistrationContainer != null && extraRegistrationContainer.Kernel.HasComponent(type);
        }

        private static Arguments GetWindsorCtorArguments(IEnumerable<KeyValuePair<object, object>> ctorArguments)
        {
            Arguments args = new Castle.MicroKernel.Arguments();
            if (ctorArguments != null)
            {
                foreach (KeyValuePair<object, object> nameValuePair in ctorArguments)
                {
                    args.Add(nameValuePair.Key, nameValuePair.Value);
                }
            }
            return args;
        }

        /// <summary>
        /// Each call returns a new container; linking it as a child lets it resolve components
        /// registered in extraRegistrationContainer.
        /// </summary>
        private WindsorContainer GetWindsorContainer()
        {
            if (extraRegistrationContainer == null)
            {
                return new WindsorContainer();
            }

            WindsorContainer container = new WindsorContainer();
            extraRegistrationContainer.AddChildContainer(container);

            return container;
        }

        private IList<Type> GetPluginTypes(Type pluginType,
            bool registerAbstract, bool publicAccess,
            IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            // Materializing runs the whole scan, and with it the resolver subscription, before
            // sorting starts.
            var retValue = UnsortedGetPluginTypes(pluginType, registerAbstract, publicAccess).ToList();
            if (directedAcyclicGraph != null)
            {
                retValue = directedAcyclicGraph.SortTopologically(retValue).ToList();
            }

            return retValue;
        }

        /// <summary>
        /// As an iterator, this body runs only when enumerated. The handler is attached on the
        /// first MoveNext and detached in the finally when enumeration completes or the enumerator
        /// is disposed. Distinct drops repeated Assembly objects, and ToArray loads every plugin
        /// assembly before any type is inspected.
        /// </summary>
        private IEnumerable<Type> UnsortedGetPluginTypes(Type pluginType, bool registerAbstract, bool publicAccess)
        {
            // Resolver required to find assemblies to probe when looking for types
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += assemblyResolver.AssemblyResolutionFailed;
            
                Assembly[] assemblies = PluginAssemblies.Distinct().ToArray();
                foreach (var assembly in assemblies)
                {
                    // A nested public type counts as public here even when its enclosing type is
                    // not; registerAbstract false drops abstract classes and interfaces.
                    var types = assembly.GetTypes().Where(type =>
                        publicAccess == (type.IsPublic || type.IsNestedPublic) &&
                        pluginType.IsAssignableFrom(type) &&
                        (registerAbstract || !type.IsAbstract)).ToList();

                    foreach (var registerType in types)
                    {
                        yield return registerType;
                    }
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolver.AssemblyResolutionFailed;
            }
        }

        private void RegisterWithContainerForInstance(Type pluginType, WindsorContainer container,
            bool registerAbstract, bool publicAccess)
        {
            // Within the IoC container, we want to rely on the registered types and allow
            // the IoC container to make its own decisions. Registering PluginContainer as an
            // interface just returns us instances of the types we are trying to setup.
            foreach (var type in UnsortedGetPluginTypes(pluginType, registerAbstract, publicAccess))
            {
                container.Register(Component.For(type).LifestyleTransient());
            }
        }

        private static readonly ILogger Log = Installer.GetLogger<PluginManager>();

        private WindsorContainer extraRegistrationContainer;
        private readonly AssemblyResolver assemblyResolver;
    }
}
