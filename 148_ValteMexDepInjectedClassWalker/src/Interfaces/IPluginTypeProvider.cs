using System;
using System.Collections.Generic;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    /// <summary>
    /// Interface to find plugins with a specified type without instantiating the plugin.
    /// </summary>
    public interface IPluginTypeProvider
    {
        /// <summary>
        /// Get plugins of the <paramref name="pluginType"/> provided, with the option to sort them topologically using the 
        /// <paramref name="directedAcyclicGraph"/> provided.
        /// </summary>
        /// <param name="pluginType">Type of the plugin.</param>
        /// <param name="directedAcyclicGraph">An IDirectedAcyclicGraph that can be used to sort the plugins topologically, or null can be provided. 
        /// If null is provided, the plugins may be returned in an unexpected order.</param>
        /// <returns></returns>
        IList<Type> GetPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph);
        /// <summary>
        /// Gets the plugins of the <paramref name="pluginType"/> provided, that have a
        /// specified <seealso cref="PluginSearchScopeAttribute"/>
        /// that allows for locating classes that are not public, while trying to keep overhead associated with locating plugins low.
        /// </summary>
        /// <param name="pluginType">Type of the plugin.</param>
        /// <exception cref="System.ArgumentException">$"The {typeof(TPlugin).FullName} must be an interface or non-sealed class."</exception>
        /// <returns></returns>
        IList<Type> GetNonPublicPluginTypes(Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph);
    }
}
