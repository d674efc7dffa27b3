/*
 * Orders objects so that each one comes after the objects it depends on, using the parent map from
 * an IDependencyProvider. SortReversedTopologically repeatedly takes every entry with no remaining
 * parents and yields those that were asked for. It then removes those entries and strips them from
 * the remaining parent sets. SortTopologically reverses that sequence. Objects pulled in only as
 * dependencies shape the order but are never returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    public class DirectedAcyclicGraph<TObject> : IDirectedAcyclicGraph<TObject> where TObject: class
    {
        private readonly IDependencyProvider<TObject> dependencyProvider;

        public DirectedAcyclicGraph(IDependencyProvider<TObject> dependencyProvider)
        {
            this.dependencyProvider = dependencyProvider ??
                                      throw new ArgumentNullException(nameof(dependencyProvider));
        }

        public IEnumerable<TObject> SortTopologically(IEnumerable<TObject> objectsOfInterest)
        {
            // Example with A depending on B: the map holds A with no parents and B with parent A,
            // so the reversed pass yields A then B and the result is B, A. The sequence has to be
            // fully materialized before it can be reversed.
            var reversedList = SortReversedTopologically(objectsOfInterest).ToList();
            reversedList.Reverse();
            return reversedList;
        }


        private IEnumerable<TObject> SortReversedTopologically(IEnumerable<TObject> objectsOfInterest)
        {
            var dependencies = dependencyProvider.GetDependencies(objectsOfInterest);
            var hashObjectsOfInterest = new HashSet<TObject>(objectsOfInterest, dependencyProvider.Comparer);

            // Counting the distinct objects of interest lets the loop stop once all of them have
            // been yielded, so later rounds are not processed, including a cycle among leftover
            // dependencies.
            int objectsLeft = hashObjectsOfInterest.Count();
            while (dependencies.Count > 0)
            {
                List<TObject> parentlessObjects = new List<TObject>();

                foreach (var dependency in dependencies)
                {
                    // If there are no Parents, then we can remove it since it no longer has dependencies
                    if (dependency.Value.Parents.Count == 0)
                    {
                        var obj = dependency.Key;
                        parentlessObjects.Add(obj);

                        if (hashObjectsOfInterest.Contains(obj))
                        {
                            // Starting from the end of the list (so children nodes first)...
                            yield return obj;

                            // Stop when we have enough interested objects
                            if (--objectsLeft < 1)
                            {
                                yield break;
                            }
                        }
                    }
                }
                // Removal waits until after the foreach so the dictionary is not changed while it
                // is being enumerated.
                RemoveParentlessDependencies(parentlessObjects, dependencies);
            }
        }

        private void RemoveParentlessDependencies(List<TObject> parentlessObjects, Dictionary<TObject, DependencyInfo<TObject>> dependencies)
        {
            // A round with no parentless entry while entries remain means every remaining entry is
            // still named by another, which happens only with a cycle.
            if (parentlessObjects.Count == 0)
            {
                throw new Exception("The DirectedAcyclicGraph instance has at least one cycle within it.");
            }

            // Remove the parentless dependencies
            foreach (TObject obj in parentlessObjects)
            {
                dependencies.Remove(obj);
            }

            // Remove all the dependencies of the things we just reported on.
            foreach (var dependency in dependencies)
            {
                dependency.Value.Parents.ExceptWith(parentlessObjects);
            }
        }
    }

}
