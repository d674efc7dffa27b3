using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Pluggability;

namespace ValteMex.DepInjectedClassWalker.DirectedAcyclicGraphs
{
    /// <typeparam name="TObject">The type of the object.</typeparam>
    /// <seealso cref="ValteMex.DepInjectedClassWalker.Interfaces.IDirectedAcyclicGraph{TObject}" />
    public class DirectedAcyclicGraph<TObject> : IDirectedAcyclicGraph<TObject> where TObject : class
    {
        private readonly IDependencyProvider<TObject> dependencyProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectedAcyclicGraph{TObject}"/> class.
        /// </summary>
        /// <param name="dependencyProvider">The dependency provider.</param>
        public DirectedAcyclicGraph(IDependencyProvider<TObject> dependencyProvider) => this.dependencyProvider = dependencyProvider ?? throw new ArgumentNullException(nameof(dependencyProvider));
        /// <summary>
        /// Sorts the <paramref name="objectsOfInterest" /> in the topological order with regards to the specified dependency provider<seealso cref="IDependencyProvider{TObject}"/>.
        /// </summary>
        /// <param name="objectsOfInterest">The objects of interest.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">The DirectedAcyclicGraph instance has at least one cycle within it.</exception>
        /// <remarks>
        /// From item #10270343 on Quora
        /// 
        /// Algorithm of Topological Sort:
        /// 1. Initialize a queue and enqueue all the vertices with indegree of 0.
        /// 
        /// 2. Dequeue a vertex V from queue and add it to the solution.
        /// 
        /// 3. Now remove all edges going from V to any other vertex in the graph i.e. decrease the indegree of all the vertices to which an edge is going from V.
        /// 
        /// 4. Repeat steps 2 and 3 till the queue is empty.
        /// 
        /// 5. If graph has cycles then some nodes will decrease to -1 but never become 0 thus it will never get added to the ordering</remarks>

        public IEnumerable<TObject> SortTopologically(IEnumerable<TObject> objectsOfInterest)
        {
            // Parentless nodes come out first, and those are the ones with no parents left.
            // Reversing gives the final order. For example, if emission is C, B, A, the result is
            // A, B, C.
            List<TObject> reversedOrder = SortReversedTopologically(objectsOfInterest).ToList();
            reversedOrder.Reverse();
            return reversedOrder;
        }

        private IEnumerable<TObject> SortReversedTopologically(IEnumerable<TObject> objectsOfInterest)
        {
            // The dependency map may hold objects beyond the objects of interest. Those take part
            // in ordering but are never returned.
            Dictionary<TObject, DependencyInfo<TObject>> dependencies = dependencyProvider.GetDependencies(objectsOfInterest);
            HashSet<TObject> hashObjectsOfInterest = new HashSet<TObject>(objectsOfInterest, dependencyProvider.Comparer);
            // Duplicates in objectsOfInterest collapse under the provider's comparer, so each
            // object is returned at most once.
            int objectsLeft = hashObjectsOfInterest.Count();

            // Once every object of interest has been returned, the rest of the graph is not
            // walked, so a cycle among leftover objects is not reported.
            while (dependencies.Count > 0)
            {
                //Get the objects without parents
                List<TObject> parentlessObjects = new List<TObject>();
                // Nodes are only collected during this pass. Removing them while enumerating the
                // dictionary would throw.
                foreach (KeyValuePair<TObject, DependencyInfo<TObject>> pair in dependencies)
                {
                    if (pair.Value.Parents.Count == 0)
                    {
                        TObject obj = pair.Key;
                        parentlessObjects.Add(obj);
                        if (hashObjectsOfInterest.Contains(obj))
                        {
                            yield return obj;
                            if (--objectsLeft < 1)
                            {
                                yield break;
                            }
                        }

                    }
                }
                //Remove the dependencies on the objects without parent
                RemoveParentlessDependencies(parentlessObjects, dependencies);
            }
        }

        private void RemoveParentlessDependencies(List<TObject> parentlessObjects, Dictionary<TObject, DependencyInfo<TObject>> dependencies)
        {
            // If no node is parentless while nodes remain, every remaining node is part of a cycle
            // or depends on one.
            if (parentlessObjects.Count == 0)
            {
                throw new Exception($"The {nameof(DirectedAcyclicGraph<TObject>)} instance has at least one cycle within it.");
            }
            foreach (TObject objectToDelete in parentlessObjects)
            {
                dependencies.Remove(objectToDelete);
            }
            foreach (KeyValuePair<TObject, DependencyInfo<TObject>> pair in dependencies)
            {
                // Removing the finished nodes from every remaining parent set may leave new
                // parentless nodes for the next pass.
                pair.Value.Parents.ExceptWith(parentlessObjects);
            }
        }
    }
}
