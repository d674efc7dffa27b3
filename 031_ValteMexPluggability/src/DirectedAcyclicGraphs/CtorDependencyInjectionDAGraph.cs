/*
 * A type dependency graph whose edges come from the constructor parameter types of each type.
 */
using System;
using ValteMex.Pluggability.DependencyProviders;

namespace ValteMex.Pluggability.DirectedAcyclicGraphs
{
    public class CtorDependencyInjectionDAGraph : DirectedAcyclicGraph<Type>
    {
        public CtorDependencyInjectionDAGraph() : base(new CtorDependencyInjectionDependencyProvider())
        { }
    }
}
