/*
 * Finds the types in file-sourced plugin assemblies whose inheritance includes a given open
 * generic type, such as classes that implement a closed form of an open interface. It can also
 * order them with a DirectedAcyclicGraph. It reuses FileSourcedPluginManager's static path and
 * loading helpers instead of deriving from PluginManager. Its own AssemblyResolver is attached to
 * AssemblyResolve only while plugin assemblies are loaded and scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    public class OpenGenericTypePluginManager : IPluginOpenGenericTypeProvider
    {
        private readonly Predicate<string> pluginNameMatch;

        public OpenGenericTypePluginManager(IFileSourcedPluginInfo pluginInfo)
        {
            // This is the same choice FileSourcedPluginManager.DeterminePathToPlugins makes, so
            // PathToPlugins and the resolver's path agree.
            PathToPlugins = string.IsNullOrEmpty(pluginInfo.PluginPath) ? 
                System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) :
                pluginInfo.PluginPath;
            pluginNameMatch = new Predicate<string>(pluginInfo.PluginNameMatch);

            assemblyResolver = new AssemblyResolver(FileSourcedPluginManager.DeterminePathToPlugins(pluginInfo));
        }

        public string PathToPlugins { get; }
        public IEnumerable<Assembly> PluginAssemblies => FileSourcedPluginManager.GetPluginAssemblies(PathToPlugins, pluginNameMatch);

        public IList<Type> GetPluginTypes(Type openGenericType, IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            return GetPluginTypes(openGenericType, directedAcyclicGraph, true);
        }

        public IList<Type> GetNonPublicPluginTypes(Type openGenericType, IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            return GetPluginTypes(openGenericType, directedAcyclicGraph, false);
        }

        /// <summary>
        /// Closed or non-generic types such as List&lt;int&gt; are rejected, because the matching
        /// compares generic type definitions. Without a graph, the types come back in discovery
        /// order.
        /// </summary>
        private IList<Type> GetPluginTypes(Type openGenericType, IDirectedAcyclicGraph<Type> directedAcyclicGraph, bool publicAccess)
        {
            if (!openGenericType.IsGenericTypeDefinition)
            {
                throw new ArgumentException("Must be an open generic type!", nameof(openGenericType));
            }

            try
            {
                var pluginTypes = DiscoverPlugins(openGenericType, publicAccess);

                if (directedAcyclicGraph != null)
                {
                    pluginTypes = directedAcyclicGraph.SortTopologically(pluginTypes).ToList();
                }

                return pluginTypes;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private List<Type> DiscoverPlugins(Type openGenericType, bool publicAccess)
        {
            try
            {
                // The handler stays attached while PluginAssemblies and GetTypes load assemblies
                // and their dependencies, and the finally removes it even when the scan throws.
                AppDomain.CurrentDomain.AssemblyResolve += assemblyResolver.AssemblyResolutionFailed;

                var foundPlugins = new List<Type>();
                foreach (var assembly in PluginAssemblies)
                {
                    // The filter compares publicAccess with IsPublic, which is false for nested
                    // types, so the non-public search also returns nested types of any
                    // accessibility. Abstract types and interfaces are not excluded.
                    var typesInAssembly = assembly.GetTypes().Where(type =>
                        publicAccess == type.IsPublic &&
                        ContainsOpenTypeInInheritance(openGenericType, type)
                    );
                    foundPlugins.AddRange(typesInAssembly);
                }
                return foundPlugins;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolver.AssemblyResolutionFailed;
            }
        }

        /// <summary>
        /// For an interface definition, returns the first matching closed form among the type's
        /// interfaces, for example IHandler&lt;int&gt; for a class implementing
        /// IHandler&lt;int&gt;. For a class definition, it walks up from the type itself and stops
        /// before object; for C deriving from B&lt;string&gt;, it returns B&lt;string&gt;. Null
        /// means no match. An open class definition matches itself, since the walk starts at the
        /// type itself.
        /// </summary>
        public static Type GetTypeInInheritance(Type openGenericType, Type typeToInterrogate)
        {
            Type foundType = null;
            if (openGenericType.IsInterface)
            {
                foundType = typeToInterrogate.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == openGenericType);
            }
            else
            {
                while (typeToInterrogate != typeof(object) && typeToInterrogate != null)
                {
                    // Ignoring cases where we have a concrete type that provides a type
                    // closed over another layer of generics.
                    if (typeToInterrogate.IsGenericType &&
                        typeToInterrogate.GetGenericTypeDefinition() == openGenericType)
                    {
                        foundType = typeToInterrogate;
                        break;
                    }

                    typeToInterrogate = typeToInterrogate.BaseType;
                }
            }

            return foundType;
        }

        public static bool ContainsOpenTypeInInheritance(Type openGenericType, Type typeToInterrogate)
        {
            return GetTypeInInheritance(openGenericType, typeToInterrogate) != null;
        }

        private readonly AssemblyResolver assemblyResolver;
    }
}
