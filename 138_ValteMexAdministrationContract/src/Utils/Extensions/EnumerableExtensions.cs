using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ValteMex.Administration.Contract.Utils.Extensions
{
    /// <summary>
    /// Conversion and null-handling helpers over sequences. Some return the caller's own instance
    /// instead of a copy, as noted per method.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Transforms input to an array of <typeparamref name="T"/> values. Similar to the <see cref="Enumerable.ToArray{TSource}"/>,
        /// however if the input <paramref name="enumerable"/> is an instance of an array, the same array instance is returned.
        /// </summary>
        public static T[] ToArrayIfNeeded<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                // A null input gives a new empty array instead of throwing.
                return Enumerable.Empty<T>().ToArray();
            }
            // An array input is returned as the same instance, so writes through the result change
            // the caller's array.
            return enumerable as T[] ?? enumerable.ToArray();
        }

        /// <summary>
        /// Transforms input to a read-only collection. Similar to the <see cref="Enumerable.ToList{TSource}"/>,
        /// however a <see cref="List{T}.AsReadOnly"/> is called, if the input implements the <see cref="List{T}"/> interface.
        /// </summary>
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IEnumerable<T> enumerable)
        {
            Require.NotNull(enumerable, "enumerable");
            List<T> list = enumerable as List<T>;
            if (list != null)
            {
                // The wrapper is a view over the same list, so later changes to the list show
                // through it.
                return list.AsReadOnly();
            }
            // Any other source is enumerated once and copied into a new list.
            return enumerable.ToList().AsReadOnly();
        }

        /// <summary>
        /// Transforms input to a read-only collection. Similar to the <see cref="Enumerable.ToList{TSource}"/>,
        /// however the input is treated as read-only only if it implements the <see cref="IReadOnlyCollection{T}"/> interface.
        /// </summary>
        public static IReadOnlyCollection<T> AsReadOnlyIfNeeded<T>(this IEnumerable<T> enumerable)
        {
            Require.NotNull(enumerable, "enumerable");
            // Any input already typed as IReadOnlyCollection, including a List, is returned as is
            // and is not copied.
            return enumerable as IReadOnlyCollection<T> ?? enumerable.ToList();
        }

        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            // Null counts as empty. Any() starts enumerating the source, which runs the first step
            // of a lazy sequence.
            return enumerable == null || !enumerable.Any();
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source)
        {
            Require.NotNull(source, "source");
            // Filtering is deferred and runs each time the result is enumerated.
            return source.Where(item => item != null);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            Require.NotNull(source, "source");
            // Runs eagerly. An exception from the action stops the loop.
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static T MaxBy<T, TKey>(this IEnumerable<T> enumerable, Func<T, TKey> selector)
        {
            // Sorts the whole sequence and throws on an empty one. On a tie the earliest item in
            // source order wins, because the sort is stable.
            return enumerable.OrderByDescending(selector).First();
        }

        /// <summary>
        ///  Transforms input to a <see cref="HashSet{T}"/>, which contains extracted key selected from given source.
        /// </summary>
        public static HashSet<TKey> ToHashSet<TSource, TKey>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            IEqualityComparer<TKey> comparer = null)
        {
            // Duplicate keys collapse into one entry. A null comparer falls back to the default
            // equality.
            return new HashSet<TKey>(source.Select(keySelector), comparer ?? EqualityComparer<TKey>.Default);
        }
    }
}
