using System.Collections.Generic;
using System.Linq;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    /// <summary>
    /// Interface that abstracts the principle of directed acyclic  graphs from its implementation
    /// </summary>
    /// <typeparam name="TObject">The type of the object.</typeparam>
    public interface IDirectedAcyclicGraph<TObject>
    {
        /// <summary>
        /// Sorts the <paramref name="objectsOfInterest"/> in the topological order with regards to the graphs dependency definition.
        /// </summary>
        /// <param name="objectsOfInterest">The objects of interest.</param>
        /// <returns></returns>
        IEnumerable<TObject> SortTopologically(IEnumerable<TObject> objectsOfInterest);
    }
}
