using System;
using System.Collections.Generic;
using ValteMex.Pluggability;

namespace ValteMex.DepInjectedClassWalker.DirectedAcyclicGraphs
{
    /// <summary>
    /// An implementation of <seealso cref="DirectedAcyclicGraph{Type}"/> that provides sorting
    /// based on dependencies defined within the <typeparamref name="TPluginInterface"/> at runtime 
    /// rather than creation time.
    /// <seealso cref="DirectedAcyclicGraph{Type}.SortTopologically(IEnumerable{TObject})"/>
    /// </summary>
    /// <typeparam name="TPluginInterface">The interface type that implements <seealso cref="ISelfDirecting"/> which defines the dependencies in the sort.</typeparam>
    /// <seealso cref="DirectedAcyclicGraph" />
    public class SelfDirectedDAGraph<TPluginInterface> : DirectedAcyclicGraph<Type> where TPluginInterface : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelfDirectedDAGraph{TPluginInterface}"/> class.
        /// </summary>
        public SelfDirectedDAGraph() : base(new SelfDirectedDependencyProvider<TPluginInterface>())
        {
        }
    }
}
