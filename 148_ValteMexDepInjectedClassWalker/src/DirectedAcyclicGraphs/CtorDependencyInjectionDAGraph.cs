using System;
using System.Collections;
using System.Collections.Generic;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Pluggability.DependencyProviders;

namespace ValteMex.DepInjectedClassWalker.DirectedAcyclicGraphs
{
    /// <summary>
    /// An implementation of <seealso cref="IDirectedAcyclicGraph{T}"/> that provides sorting based on constructor dependencies at runtime
    /// rather than creation time. <seealso cref="DirectedAcyclicGraph{Type}.SortTopologically(IEnumerable{TObject})"/>
    /// </summary>
    /// <seealso cref="DirectedAcyclicGraph" />
    public class CtorDependencyInjectionDAGraph : DirectedAcyclicGraph<Type>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CtorDependencyInjectionDAGraph"/> class.
        /// </summary>
        public CtorDependencyInjectionDAGraph() : base(new CtorDependencyInjectionDependencyProvider()) { }
    }
}
