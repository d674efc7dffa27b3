using System;
using System.Collections.Generic;
using System.Reflection;

namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// An abstraction for plugin type providers.
    /// </summary>
    public interface IPluginTypeProvider
    {
        /// <summary>
        /// Gets the collection of All of the assemblies which originate from plugin assemblies.  This
        /// includes all of the dependent assemblies and the assemblies which define plugin types.
        /// </summary>
        IEnumerable<Assembly> PluginAssemblies { get; }

        /// <summary>
        /// Get all the plugin types of the <see cref="pluginType"/> type or implementations of
        /// <see cref="pluginType"/>.
        /// </summary>
        /// <param name="pluginType">
        /// The type of plugins to retrieve or a type for which we need implementations of
        /// </param>
        /// <returns>All the plugin types of type <see cref="pluginType"/>.</returns>
        /// <returns>
        /// Resolved all compatible plugin types for the specified types
        /// </returns>
        IList<Type> GetPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph);

        /// <summary>
        /// Gets all non public plugin types, of the <see cref="pluginType"/> type or 
        /// implementations of <see cref="pluginType"/>; the results will be topologically 
        /// sorted on the dependencies of the plugin types
        /// </summary>
        /// <param name="pluginType">
        /// The type of plugins to retrieve or a type for which we need implementations of
        /// </param>
        /// <returns>
        /// Resolved all compatible plugin types for the specified types
        /// </returns>
        IList<Type> GetNonPublicPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph);
    }
}
