/*
 * A type dependency graph whose dependency edges come from SelfDirectedDependencyProvider for the
 * given plugin interface.
 */
using System;
using ValteMex.Pluggability.DependencyProviders;

namespace ValteMex.Pluggability.DirectedAcyclicGraphs
{
    public class SelfDirectedDAGraph<TPluginInterface> : DirectedAcyclicGraph<Type>
        where TPluginInterface : class
    {
        public SelfDirectedDAGraph() : base(new SelfDirectedDependencyProvider<TPluginInterface>())
        { }
    }
}
