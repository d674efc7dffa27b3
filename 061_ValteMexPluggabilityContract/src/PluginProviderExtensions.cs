/*
 * Adds extension shortcuts over plugin providers: one turns a generic type argument into the
 * plugin type, the other keeps only concrete types; both pass the caller's graph straight through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Pluggability.Contract
{
    public static class PluginProviderExtensions
    {
        public static IList<Type> GetPluginTypes<TPlugin>(this IPluginProvider pluginTypeProvider
            , IDirectedAcyclicGraph<Type> directedAcyclicGraph) where TPlugin : class
        {
            return pluginTypeProvider.GetPluginTypes(typeof(TPlugin), directedAcyclicGraph);
        }

        public static IList<Type> GetConcretePluginTypes(this IPluginTypeProvider pluginTypeProvider,
            Type pluginType, IDirectedAcyclicGraph<Type> directedAcyclicGraph)
        {
            // Drops interfaces, abstract classes and any generic type, open or closed, while
            // keeping the provider's order.
            return pluginTypeProvider.GetPluginTypes(pluginType, directedAcyclicGraph)
                .Where(tt => !tt.IsAbstract && !tt.IsGenericType).ToList();
        }
    }
}
