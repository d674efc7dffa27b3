/*
 * Orders elements so that each one comes after the elements it lists as prerequisites. It first
 * sorts with a pairwise comparer, then repeatedly takes the first item whose prerequisites are
 * already placed. Cycle checks are opt-in: the comparer can throw when two items list each other,
 * and a final pass can throw when any item still precedes one of its prerequisites.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
	public static class Linearizer
	{
		/// <summary>
		/// Prerequisites are enumerated again by each comparison and each ordering pass, so a lazy
		/// sequence is re-run every time.
		/// </summary>
		public class Input<T>
		{
			public T Element { get; private set; }
			public IEnumerable<T> Prerequisities { get; private set; }

			public Input(T element, IEnumerable<T> prerequisities)
			{
				Element = element;
				Prerequisities = prerequisities;
			}
		}

        public static List<T> Linearize<T>(IEnumerable<Input<T>> items)
		{
            // Both cycle checks are off, so cyclic input returns an order instead of throwing.
            return Linearize(items, false, false);
		}

        /// <summary>
        /// The comparer only relates two items when one directly lists the other, and List.Sort is
        /// not stable, so the sorted list is then reordered so that every item follows its
        /// prerequisites; items caught in a cycle keep their sorted order at the end, where
        /// detectComplexCycles catches them.
        /// </summary>
        public static List<T> Linearize<T>(IEnumerable<Input<T>> items, bool detectSimpleCycles, bool detectComplexCycles)
        {
            var comparer = new Comparer(detectSimpleCycles);

			var sortedList = items.ToList();
            sortedList.Sort(comparer.Compare);
            sortedList = OrderByPrerequisites(sortedList);

            if (detectComplexCycles)
                DetectComplexCycles(sortedList);

            return sortedList.Select(item => item.Element).ToList();
        }

        /// <summary>
        /// Each pass takes the first remaining item, in sorted order, whose prerequisites are all
        /// placed, absent from the input, or the item itself; for example, sorted [B needs A, A]
        /// yields A then B. When no item qualifies, the rest is appended unchanged, which is how
        /// cycle members end up last.
        /// </summary>
        private static List<Input<T>> OrderByPrerequisites<T>(List<Input<T>> items)
        {
            var elements = new HashSet<T>(items.Select(item => item.Element));
            var placed = new HashSet<T>();
            var remaining = new List<Input<T>>(items);
            var result = new List<Input<T>>(items.Count);

            while (remaining.Count > 0)
            {
                var next = remaining.FirstOrDefault(item => item.Prerequisities.All(
                    p => placed.Contains(p) || !elements.Contains(p) || Equals(p, item.Element)));

                if (next == null)
                {
                    result.AddRange(remaining);
                    break;
                }

                placed.Add(next.Element);
                remaining.Remove(next);
                result.Add(next);
            }

            return result;
        }

        internal class Comparer
        {
            private bool DetectSimpleCycles { get; set; }

            public Comparer(bool detectSimpleCycles)
            {
                DetectSimpleCycles = detectSimpleCycles;
            }

            /// <summary>
            /// Items without prerequisites sort before items that have some. Otherwise an item
            /// sorts first only when the other directly lists it, and unrelated pairs compare
            /// equal. Equals here is reference equality, since Input does not override it.
            /// </summary>
            internal int Compare<T>(Input<T> a, Input<T> b)
            {
                if (Equals(a, b))
                    return 0;

                if (!a.Prerequisities.Any() && !b.Prerequisities.Any())
                    return 0;

                if (!a.Prerequisities.Any())
                    return -1;

                if (!b.Prerequisities.Any())
                    return 1;

                var aHasHigherPriority = b.Prerequisities.Contains(a.Element);
                var bHasHigherPriority = a.Prerequisities.Contains(b.Element);

                if (aHasHigherPriority && bHasHigherPriority)
                {
                    if (DetectSimpleCycles)
                        throw new InvalidOperationException("Detected cycle between items:" + a.ToString() + " " + b.ToString());

                    return 0;
                }
                else if (aHasHigherPriority)
                    return -1;
                else if (bHasHigherPriority)
                    return 1;
                else return 0;
            }
        }

        /// <summary>
        /// Walks the final order and throws if an item lists a prerequisite not yet seen. The
        /// item's own element is added first, so an item listing itself passes, but a prerequisite
        /// that is not in the input at all throws.
        /// </summary>
        internal static void DetectComplexCycles<T>(List<Input<T>> sortedItems)
        {
            var handledElements = new HashSet<T>();

            foreach (var item in sortedItems)
            {
                handledElements.Add(item.Element);
                
                foreach (var prerequisity in item.Prerequisities)
                {
                    if (!handledElements.Contains(prerequisity))
                        throw new InvalidOperationException("Detect complex cycle for item " + item);
                }
            }
        }


        public static Input<T> CreateInputItem<T>(T element, IEnumerable<T> prerequisities)
        {
            return new Input<T>(element, prerequisities);
        }		
	
	}
}
