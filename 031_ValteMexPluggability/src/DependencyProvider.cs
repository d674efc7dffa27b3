/*
 * Builds a dependency map by walking outward from a starting set. Each object is visited once, and
 * its children come from the subclass's FindChildren. Every child gets an entry listing the
 * objects that named it. The map is keyed with the provider's Comparer, and DirectedAcyclicGraph
 * reads it to sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    /// <summary>
    /// Parents holds the objects whose FindChildren returned this object; an entry with no parents
    /// was named by no visited object.
    /// </summary>
    public class DependencyInfo<TObject> where TObject: class
    {
        public DependencyInfo()
        {
            Parents = new HashSet<TObject>();
        }

        public HashSet<TObject> Parents { get; }
    }

    public abstract class DependencyProvider<TObject> : IDependencyProvider<TObject> where TObject: class
    {
        public DependencyProvider(IEqualityComparer<TObject> comparer = null)
        {
            this.Comparer = comparer ?? EqualityComparer<TObject>.Default;
        }

        public IEqualityComparer<TObject> Comparer { get; }

        /// <summary>
        /// Example: if A's children are B and B's child is C, starting from A gives A with no
        /// parents, B with parent A and C with parent B. Objects reached only as children become
        /// keys too, duplicates in the input count once, and the walk ends on cycles because an
        /// object already in usedObjects is not expanded again.
        /// </summary>
        public Dictionary<TObject, DependencyInfo<TObject>> GetDependencies(IEnumerable<TObject> objectsOfInterest)
        {
            Dictionary<TObject, DependencyInfo<TObject>> dependencies =
                new Dictionary<TObject, DependencyInfo<TObject>>(Comparer);
            HashSet<TObject> usedObjects = new HashSet<TObject>(Comparer);
            HashSet<TObject> unvisitedObjects = new HashSet<TObject>(objectsOfInterest, Comparer);

            while (unvisitedObjects.Count > 0)
            {
                // Which element First returns from a hash set is unspecified, but the finished map
                // does not depend on the visiting order.
                TObject currentObject = unvisitedObjects.First();
                unvisitedObjects.Remove(currentObject);
                if (!usedObjects.Contains(currentObject))
                {
                    usedObjects.Add(currentObject);

                    // Ensure that we add current object as entry to the dependency graph
                    EnsureDependencyEntry(currentObject, dependencies);

                    // Iterate over child objects to increase the depth in the dependency graph
                    var childObjects = FindChildren(currentObject);
                    foreach (var childObject in childObjects)
                    {
                        // Null children are dropped, so FindChildren can report references it
                        // could not resolve as null.
                        if (childObject != null)
                        {
                            // Setup dependency graph and track parents
                            DependencyInfo<TObject> childEntry = EnsureDependencyEntry(childObject, dependencies);
                            childEntry.Parents.Add(currentObject);

                            // dive into child object
                            unvisitedObjects.Add(childObject);
                        }
                    }
                }
            }

            return dependencies;
        }

        /// <summary>
        /// Returning the existing entry keeps the parents already gathered for the same object.
        /// </summary>
        private DependencyInfo<TObject> EnsureDependencyEntry(TObject entry, Dictionary<TObject, DependencyInfo<TObject>> dependencies)
        {
            if (!dependencies.TryGetValue(entry, out DependencyInfo<TObject> info))
            {
                info = new DependencyInfo<TObject>();
                dependencies.Add(entry, info);
            }

            return info;
        }

        protected abstract IEnumerable<TObject> FindChildren(TObject obj);
    }
}
