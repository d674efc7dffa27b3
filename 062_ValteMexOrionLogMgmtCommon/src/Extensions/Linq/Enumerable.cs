using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.Extensions.Linq
{
    /// <summary>
    /// Extension methods for the <see cref="System.Linq.Enumerable"/> class.
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        /// Determines whether sequence contains the same data as the specified sequences 
        /// using equality (IEquatable) to compare elements.
        /// </summary>
        /// <typeparam name="TFirst">The element type of the first input sequence.</typeparam>
        /// <typeparam name="TSecond">The element type of the second input sequence.</typeparam>
        /// <param name="first">The first sequence to compare.</param>
        /// <param name="second">The second sequence to compare.</param>
        /// <returns>
        /// <c>true</c> if the two source sequences are of equal length 
        /// and their corresponding elements are equal according to <typeparamref name="TFirst"/>.Equals(<typeparamref name="TSecond"/>)
        /// or <typeparamref name="TSecond"/>.Equals(<typeparamref name="TFirst"/>), otherwise false.
        /// </returns>        
        public static bool SequenceCompare<TFirst, TSecond>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second)
        {
            // NOTE: operator == cannot be used because item types may not implement it,
            // even if it is still possible to compare them using TFirst.Equals(TSecond) or TSecond.Equals(TFirst).
            return SequenceCompare(first, second, null);
        }

        /// <summary>
        /// Determines whether sequence contains the same data as the specified sequences 
        /// using a custom predicate to compare elements.
        /// <para/>
        /// The predicate function is invoked for each pair of elements of both sequences.
        /// </summary>
        /// <typeparam name="TFirst">The element type of the first input sequence.</typeparam>
        /// <typeparam name="TSecond">The element type of the second input sequence.</typeparam>
        /// <param name="first">The first sequence to compare.</param>
        /// <param name="second">The second sequence to compare.</param>
        /// <param name="predicate">A function to test each pair of elements (1st sequence, 2nd sequence) for a condition.</param>
        /// <returns>
        /// <c>true</c> if the two source sequences are of equal length 
        /// and their corresponding elements are equal according to the specified predicate; otherwise, <c>false</c>.
        /// </returns>
        public static bool SequenceCompare<TFirst, TSecond>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, bool> predicate)
        {
            // Both sequences must be non-null, even when the other one is empty.
            if (first == null) throw new ArgumentNullException("first");
            if (second == null) throw new ArgumentNullException("second");

            // Distinguish lengths if possible, to omit unnecessary enumerator calls.
            var firstCol = first as ICollection<TFirst>;
            if (firstCol != null)
            {
                var secondCol = second as ICollection<TSecond>;
                if (secondCol != null && firstCol.Count != secondCol.Count)
                    return false;
            }

            // Distinguish contents.
            return SequenceEqual(first, second, predicate);
        }

        /// <summary>
        /// Determines whether the source sequences are equal using a custom predicate to compare elements.
        /// </summary>
        /// <typeparam name="TFirst">The element type of the first input sequence.</typeparam>
        /// <typeparam name="TSecond">The element type of the second input sequence.</typeparam>
        /// <param name="first">The first sequence to compare.</param>
        /// <param name="second">The second sequence to compare.</param>
        /// <param name="predicate">A function to test each pair of elements for a condition.</param>
        /// <returns>
        /// <c>true</c> if the two source sequences are of equal length 
        /// and their corresponding elements are equal according to the specified predicate; otherwise, <c>false</c>.
        /// </returns>
        private static bool SequenceEqual<TFirst, TSecond>(IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, bool> predicate)
        {
            // The comparer is resolved before enumeration, so a type pair without IEquatable
            // throws even for two empty sequences.
            var comparer = GetComparer(predicate);
            using (IEnumerator<TFirst> e1 = first.GetEnumerator())
            using (IEnumerator<TSecond> e2 = second.GetEnumerator())
            {
                // Each sequence is enumerated at most once, element by element. The first mismatch
                // stops both enumerators.
                while (e1.MoveNext())
                {
                    // If the second sequence runs out first, the result is false.
                    if (!(e2.MoveNext() && comparer(e1.Current, e2.Current)))
                        return false;
                }

                // Any leftover element in the second sequence means the lengths differ.
                return !e2.MoveNext();
            }
        }

        /// <summary>
        /// Creates the comparer from predicate parameter or (if predicate is <c>null</c>) depending on which IEquatable
        /// interface is satisfied by given types.
        /// </summary>
        /// <typeparam name="TFirst">The element type of the first input sequence.</typeparam>
        /// <typeparam name="TSecond">The element type of the second input sequence.</typeparam>
        /// <param name="predicate">A function to test each pair of elements for a condition.</param>
        /// <returns>
        /// The specified predicate, if it is not <c>null</c>; otherwise the default predicate 
        /// based on equality (IEquatable).
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// None of the given types satisfies IEquatable.
        /// <para/>
        /// 1. TFirst must implement IEquatable`TSecond or TSecond must implement IEquatable`TFirst.
        /// </exception>
        private static Func<TFirst, TSecond, bool> GetComparer<TFirst, TSecond>(Func<TFirst, TSecond, bool> predicate)
        {
            // A supplied predicate always wins. The IEquatable lookup is based only on the static
            // generic types, not on runtime types.
            var comparer = predicate;
            if (comparer == null)
            {
                // This cast fails with NullReferenceException when f is null and it calls Equals.
                if (typeof(IEquatable<TSecond>).IsAssignableFrom(typeof(TFirst)))
                    comparer = (f, s) => ((IEquatable<TSecond>)f).Equals(s);
                else if (typeof(IEquatable<TFirst>).IsAssignableFrom(typeof(TSecond)))
                    comparer = (f, s) => ((IEquatable<TFirst>)s).Equals(f);
                else
                    throw new ArgumentException("TFirst or TSecond must inherit IEquatable<> of the other type.");
            }

            return comparer;
        }
    }
}
