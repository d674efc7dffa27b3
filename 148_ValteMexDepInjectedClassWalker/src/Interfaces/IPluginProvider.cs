using Castle.MicroKernel.Registration;
using System;
using System.Collections.Generic;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    /// <summary>
    /// Interface used to find and instantiate plugins of a certain type
    /// </summary>
    /// <seealso cref="ValteMex.DepInjectedClassWalker.Interfaces.IPluginTypeProvider" />
    public interface IPluginProvider : IPluginTypeProvider
    {
        /// <summary>
        /// Gets the plugins and instantiates the object if it has not yet ever done that.
        /// </summary>
        /// <typeparam name="TPlugin">The plugin type. Must be a reference type.</typeparam>
        /// <param name="directedAcyclicGraph">An IDirectedAcyclicGraph that can be used to sort the plugins topologically.</param>
        /// <returns></returns>
        IList<TPlugin> GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph) where TPlugin : class;
        /// <summary>
        /// Gets the plugins and instantiates the object if it has not yet ever done that, with constructor arguments.
        /// </summary>
        /// <typeparam name="TPlugin">The plugin type. Must be a reference type.</typeparam>
        /// <param name="directedAcyclicGraph">An IDirectedAcyclicGraph that can be used to sort the plugins topologically.</param>
        /// <param name="ctorArguments">Arguments to be provided to the plugins constructors.</param>
        /// <returns></returns>
        IList<TPlugin> GetPluginInstances<TPlugin>(IDirectedAcyclicGraph<Type> directedAcyclicGraph, IEnumerable<KeyValuePair<object, object>> ctorArguments) where TPlugin : class;
        /// <summary>
        /// Creates an instance of the object with the specified type.
        /// </summary>
        /// <typeparam name="TPlugin">The plugin type. Must be a reference type.</typeparam>
        /// <param name="type">The type of the object to create.</param>
        /// <returns></returns>
        TPlugin CreateInstance<TPlugin>(Type type);
        /// <summary>
        /// Creates an instance of the object with the specified type with constructor arguments.
        /// </summary>
        /// <typeparam name="TPlugin">The plugin type. Must be a reference type.</typeparam>
        /// <param name="type">The type of the object to create.</param>
        /// <param name="ctorArguments">Arguments to be provided to the plugins constructors.</param>
        /// <returns></returns>
        TPlugin CreateInstance<TPlugin>(Type type, IEnumerable<KeyValuePair<object, object>> ctorArguments);
    }
}
