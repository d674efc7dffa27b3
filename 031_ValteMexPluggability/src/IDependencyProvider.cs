/*
 * Maps each object of interest to its dependency information and exposes the comparer for those
 * objects.
 */
using System.Collections.Generic;

namespace ValteMex.Pluggability
{
    public interface IDependencyProvider<TObject> where TObject : class
    {
        Dictionary<TObject, DependencyInfo<TObject>> GetDependencies(IEnumerable<TObject> objectsOfInterest);
        IEqualityComparer<TObject> Comparer { get; }
    }
}
