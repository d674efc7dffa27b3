using System.Collections.Generic;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    /// <summary>
    /// Interface that provides the object's dependencies that are used in creating an directed acyclic graph.
    /// </summary>
    /// <typeparam name="TObject">The type of the object.</typeparam>
    public interface IDependencyProvider<TObject> where TObject : class
    {
        /// <summary>
        /// Gets the dependencies of the <paramref name="objectsOfInterest"/> and their child dependents recursively. 
        /// </summary>
        /// <param name="objectsOfInterest">The objects of interest.</param>
        /// <returns></returns>
        Dictionary<TObject, DependencyInfo<TObject>> GetDependencies(IEnumerable<TObject> objectsOfInterest);
        /// <summary>
        /// Gets the comparer used by the dependency provider to compare objects of type <typeparamref name="TObject"/> for equality.
        /// </summary>
        /// <value>
        /// The comparer.
        /// </value>
        IEqualityComparer<TObject> Comparer { get; }
    }
}
