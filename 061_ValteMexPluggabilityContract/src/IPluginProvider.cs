using System;
using System.Collections.Generic;

namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// An abstraction for plugin providers.
    /// </summary>
    public interface IPluginProvider : IPluginTypeProvider
    {
        /// <summary>
        /// Get all the plugin instances of the <see cref="TPlugin"/> type.
        /// </summary>
        /// <typeparam name="TPlugin"> The type of plugin to get available instances of. </typeparam>
        /// <returns> All the plugin instances of the <see cref="TPlugin"/> type. </returns>
        IList<TPlugin>
            GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph) where TPlugin : class;

        /// <summary>
        /// Get all the plugin instances of the <see cref="TPlugin"/> type.
        /// </summary>
        /// <typeparam name="TPlugin"> The type of plugin to get available instances of. </typeparam>
        /// <param name="ctorArguments">The constructor arguments to use when constructing the plugin.</param>
        /// <returns> All the plugin instances of the <see cref="TPlugin"/> type. </returns>
        IList<TPlugin> GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph,
            IEnumerable<KeyValuePair<object, object>> ctorArguments) where TPlugin : class;

        /// <summary>
        /// Create an instance of a plugin.
        /// </summary>
        /// <typeparam name="TPlugin"> The type that the plugin instance must be assignable to. </typeparam>
        /// <param name="type"> The type of plugin to create. </param>
        /// <returns>
        /// An instance of <see cref="type"/> which is assignable to <see cref="TPlugin"/> if the plugin type could be
        /// created - else null.
        /// </returns>
        TPlugin CreateInstance<TPlugin>(Type type);

        /// <summary>
        /// Create an instance of a plugin.
        /// </summary>
        /// <typeparam name="TPlugin"> The type that the plugin instance must be assignable to. </typeparam>
        /// <param name="type"> The type of plugin to create. </param>
        /// <param name="ctorArguments">The constructor arguments to use when constructing the plugin.</param>
        /// <returns>
        /// An instance of <see cref="type"/> which is assignable to <see cref="TPlugin"/> if the plugin type could be
        /// created - else null.
        /// </returns>
        TPlugin CreateInstance<TPlugin>(Type type, IEnumerable<KeyValuePair<object, object>> ctorArguments);
    }
}
