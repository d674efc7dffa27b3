/*
 * Splits a dependency graph into independent chains and orders the items of each chain so that
 * every item follows all of its ancestors. Linearize sets aside items with no relations as
 * one-item chains. It then walks every path from the roots breadth first, records for each item
 * the union of ancestors seen on any path to it, and throws on a cycle. MergeListGroups joins the
 * finished paths into connected groups whose item sets overlap, and SortViaParentInfo orders each
 * group in rounds using the recorded ancestors. Relations run from parent to child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Packaging.Core.Internal
{
    public sealed class GraphLinearizer<T> where T : IEquatable<T>
    {
        public sealed class Relation
        {
            public T Parent { get; private set; }
            public T Child { get; private set; }

            public Relation(T parent, T child)
            {
                Parent = parent;
                Child = child;
            }
        }

        public sealed class DependencyChain
        {
            public IEnumerable<T> Items { get; private set; }

            public DependencyChain(IEnumerable<T> items)
            {
                // Copied into an array so later changes to the source sequence do not alter the
                // chain.
                Items = items.ToArray();
            }
        }

        public IEnumerable<DependencyChain> Linearize(IEnumerable<T> items, IEnumerable<Relation> relations, Comparison<T> compare)
        {
            // An empty item set yields no chains, even when relations are given.
            if( items.IsEmpty() )
                return Enumerable.Empty<DependencyChain>();

            // Children per parent and parents per child; an item counts as connected if it appears
            // in either lookup.
            var byParent = relations.ToLookup(item => item.Parent, item => item.Child);
            var byChild = relations.ToLookup(item => item.Child, item => item.Parent);

            var singlePackages = items.Where(item => !byParent.Contains(item) && !byChild.Contains(item)).ToArray();
            items = items.Where(item => byParent.Contains(item) || byChild.Contains(item)).ToArray();

            // Roots are connected items that have children but no parent; only these start paths.
            var roots = items.Where(item => byParent.Contains(item) && !byChild.Contains(item)).ToArray();

            // With neither a lone item nor a root, every connected item has a parent, so the graph
            // must loop.
            if( singlePackages.IsEmpty() && roots.IsEmpty() )
                throw new InvalidOperationException("Cycle detected in graph - no root found.");

            // Each queue entry is a path from a root, plus the set of items on that path, which is
            // used for the cycle test.
            var pendingQueue = new Queue<Tuple<List<T>, HashSet<T>>>(roots.Select(item => Tuple.Create(new List<T> { item }, new HashSet<T>(new[] { item }))));
            // Holds, per connected item, every ancestor met on any path to it; a child absent from
            // items has no key here, and the lookup below throws KeyNotFoundException.
            var itemParents = items.ToDictionary(item => item, item => new HashSet<T>());

            var leafs = new List<Tuple<List<T>, HashSet<T>>>();
            while( pendingQueue.Any() )
            {
                var pendingItem = pendingQueue.Dequeue();
                var currentLast = pendingItem.Item1.Last();
                var ancestors = pendingItem.Item2;

                if( byParent.Contains(currentLast) )
                {
                    foreach( var nextChild in byParent[currentLast] )
                    {
                        // Meeting an item already on the current path means the graph loops back
                        // on itself.
                        if( ancestors.Contains(nextChild) )
                            throw new InvalidOperationException("Cycle detected in graph."); // cycle detected

                        var nextList = new List<T>(pendingItem.Item1);
                        nextList.Add(nextChild);
                        var nextAncestors = new HashSet<T>(ancestors);
                        nextAncestors.Add(nextChild);
                        // Adding the whole path, not just the direct parent, makes the ancestor
                        // sets transitive; e.g. for A->B, B->C and A->C, C collects {A} from path
                        // A,C and then {A,B} from path A,B,C.
                        itemParents[nextChild].UnionWith(ancestors);
                        pendingQueue.Enqueue(Tuple.Create(nextList, nextAncestors));
                    }
                }
                else
                {
                    // A path ends at an item with no children; its set then holds every item on
                    // the path.
                    leafs.Add(pendingItem);
                }
            }

            // A connected item on no path from a root lies in a component that has a cycle.
            var walkedItems = new HashSet<T>(leafs.SelectMany(leaf => leaf.Item1));
            if( items.Any(item => !walkedItems.Contains(item)) )
                throw new InvalidOperationException("Cycle detected in graph - no root found.");

            var itemLists = new List<Tuple<HashSet<T>, List<List<T>>>>();
            foreach( var leaf in leafs )
            {
                // Each complete path starts as its own group, keyed by its item set.
                itemLists.Add(Tuple.Create(leaf.Item2, new List<List<T>> { leaf.Item1 }));
            }

            // After merging, each group holds the items of one connected component.
            itemLists = MergeListGroups(itemLists);
            var result = new List<DependencyChain>();

            // add all single packages
            result.AddRange(singlePackages.Select(item => new DependencyChain(new[] { item })));

            // sort the lists and return
            foreach( var sublistGroup in itemLists )
            {
                // An item can lie on several paths, so the set drops repeats before sorting.
                var itemGroup = new HashSet<T>(sublistGroup.Item2.SelectMany(item => item)).ToArray();

                // ordering
                var orderedItems = SortViaParentInfo(itemGroup, itemParents);
                result.Add(new DependencyChain(orderedItems));
            }

            return result;
        }

        /// <summary>
        /// Orders items in rounds: each round takes every remaining item whose recorded ancestors
        /// are all already placed. In the A, B, C example, A (no ancestors) goes first, then B
        /// ({A}), then C ({A,B}). Order within a round follows HashSet enumeration.
        /// </summary>
        private IEnumerable<T> SortViaParentInfo(IEnumerable<T> inputs, Dictionary<T, HashSet<T>> itemParentsInput)
        {
            // Only the dictionary is copied; the ancestor sets are shared with the caller and are
            // only read here.
            Dictionary<T, HashSet<T>> itemParents = new Dictionary<T, HashSet<T>>(itemParentsInput);      //Ensure a copy
            List<T> result = new List<T>();
            HashSet<T> hashed = new HashSet<T>();
            HashSet<T> items = new HashSet<T>(inputs);
            while( items.Any() )
            {
                int preCount = items.Count;
                // extraction
                var curItems = items.Where(item => itemParents[item].IsEmpty() || itemParents[item].All(hashed.Contains)).ToList();
                result.AddRange(curItems);
                hashed.UnionWith(curItems);
                curItems.ForEach(item => items.Remove(item));

                // extraction error
                if( items.Count == preCount ) // cycle
                    throw new InvalidOperationException("Cycle in package dependencies detected.");
            }

            return result;
        }

        /// <summary>
        /// Joins groups whose item sets overlap until no pair overlaps, absorbing later groups into
        /// earlier ones and nulling the absorbed slots. One pass is not enough: with {A,B}, {C,D},
        /// {B,C}, the first pass builds {A,B,C} after {C,D} was already compared, so a second pass
        /// merges it.
        /// </summary>
        private List<Tuple<HashSet<T>, List<List<T>>>> MergeListGroups(List<Tuple<HashSet<T>, List<List<T>>>> listGroups)
        {
            bool changed;
            do
            {
                changed = false;
                for( var i = 0; i < listGroups.Count; i++ )
                {
                    var group = listGroups[i];
                    if( group == null )
                        continue;

                    for( var j = i + 1; j < listGroups.Count; j++ )
                    {
                        var otherGroup = listGroups[j];
                        if( otherGroup != null && group.Item1.Overlaps(otherGroup.Item1) )
                        {
                            group.Item1.UnionWith(otherGroup.Item1);
                            group.Item2.AddRange(otherGroup.Item2);
                            listGroups[j] = null;

                            changed = true;
                        }
                    }
                }

                // Drops absorbed slots before the next pass re-checks the enlarged groups.
                listGroups = listGroups.Where(item => item != null).ToList();
            } while( changed );

            return listGroups;
        }

        public Relation CreateRelation(T parent, T child)
        {
            return new Relation(parent, child);
        }
    }
}
