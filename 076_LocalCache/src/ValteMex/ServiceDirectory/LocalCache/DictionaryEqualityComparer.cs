/*
 * Compares dictionaries by content: two dictionaries are equal when they hold the same number of
 * entries and each key of the first is found in the second with an equal value. The public
 * two-type comparer passes each pair to the internal three-type comparer. That comparer's
 * ValuesEqual handles nested generic dictionaries by building, through reflection, a comparer for
 * the nested type arguments and calling its EqualsInternal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ValteMex.ServiceDirectory.LocalCache
{
    /// <summary>
    /// Gives Dictionary&lt;TKey, TValue&gt; content equality in the IEqualityComparer form that
    /// hash sets and dictionary keys accept.
    /// </summary>
    public class DictionaryEqualityComparer<TKey, TValue> : IEqualityComparer<Dictionary<TKey, TValue>>
    {
        /// <summary>
        /// The comparer has no instance state, so one shared instance serves every caller.
        /// </summary>
        public static readonly DictionaryEqualityComparer<TKey, TValue> Instance = new DictionaryEqualityComparer<TKey, TValue>();

        public bool Equals(Dictionary<TKey, TValue> x, Dictionary<TKey, TValue> y)
        {
            return DictionaryEqualityComparer<TKey, TValue, TValue>.Instance.Equals(x, y);
        }

        /// <summary>
        /// Hashes only the entry count, which dictionaries equal under Equals always share, so the
        /// hash separates only dictionaries of different sizes.
        /// </summary>
        public int GetHashCode(Dictionary<TKey, TValue> dictionary)
        {
            return dictionary.Count;
        }
    }

    /// <summary>
    /// Lets the two sides have different value types, which the recursive comparison needs when
    /// nested dictionaries differ in their value type argument.
    /// </summary>
    internal class DictionaryEqualityComparer<TKey, TValue1, TValue2>
    {
        public static readonly DictionaryEqualityComparer<TKey, TValue1, TValue2> Instance = new DictionaryEqualityComparer<TKey, TValue1, TValue2>();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(Dictionary<TKey, TValue1> x, Dictionary<TKey, TValue2> y)
        {
            // When either side is null the result is true only if both are null; the object cast
            // makes this a reference comparison.
            if (x == null || y == null)
            {
                return x == (object)y;
            }

            // Equal counts plus every key of x found in y with an equal value mean the key sets
            // match, so y needs no second pass. Example: {a:1, b:2} and {b:2, a:1} give true,
            // while {a:1} and {a:2} fail at ValuesEqual.
            if (x.Count != y.Count)
            {
                return false;
            }

            foreach (KeyValuePair<TKey, TValue1> pair in x)
            {
                if (!y.TryGetValue(pair.Key, out var value))
                {
                    return false;
                }

                if (!ValuesEqual(pair.Value, value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same algorithm for any IDictionary implementation; nested dictionaries reach it through
        /// EqualsInternal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(IDictionary<TKey, TValue1> x, IDictionary<TKey, TValue2> y)
        {
            if (x == null || y == null)
            {
                return x == y;
            }

            if (x.Count != y.Count)
            {
                return false;
            }

            foreach (KeyValuePair<TKey, TValue1> pair in x)
            {
                if (!y.TryGetValue(pair.Key, out var value))
                {
                    return false;
                }

                if (!ValuesEqual(pair.Value, value))
                {
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool ValuesEqual(TValue1 value1, TValue2 value2)
        {
            // A null value equals only another null value.
            if (value1 == null || value2 == null)
            {
                return value1 == null && value2 == null;
            }

            // Nested dictionaries are compared by content only when both runtime types are generic
            // with two type arguments, share the key type and implement IDictionary of those
            // arguments; any other pair of IDictionary values, such as non-generic ones, counts as
            // unequal.
            if (value1 is IDictionary && value2 is IDictionary)
            {
                Type dictionaryType1 = value1.GetType();
                Type dictionaryType2 = value2.GetType();

                if (dictionaryType1.IsGenericType && dictionaryType2.IsGenericType)
                {
                    Type[] genericArguments1 = dictionaryType1.GetGenericArguments();
                    Type[] genericArguments2 = dictionaryType2.GetGenericArguments();
                    if (genericArguments1.Length == genericArguments2.Length && genericArguments1.Length == 2 && genericArguments1[0] == genericArguments2[0])
                    {
                        Type idictType1 = typeof(IDictionary<,>).MakeGenericType(genericArguments1);
                        Type idictType2 = typeof(IDictionary<,>).MakeGenericType(genericArguments2);

                        if (idictType1.IsAssignableFrom(dictionaryType1) && idictType2.IsAssignableFrom(dictionaryType2))
                        {
                            // Example: two Dictionary<string, object> values build
                            // DictionaryEqualityComparer<string, object, object> and call
                            // EqualsInternal<string, object, object>, which compares them entry by
                            // entry through this same method, to any depth.
                            Type type = typeof(DictionaryEqualityComparer<,,>).MakeGenericType(
                                new[] { genericArguments1[0], genericArguments1[1], genericArguments2[1] });
                            var method = type.GetMethod("EqualsInternal", BindingFlags.NonPublic | BindingFlags.Static);
                            return (bool)method.MakeGenericMethod(genericArguments1[0], genericArguments1[1], genericArguments2[1])
                                .Invoke(null, new object[] { value1, value2 });
                        }
                    }
                }

                return false;
            }

            // Other values use their own Equals, so types that do not override it compare by
            // reference.
            return value1.Equals(value2);
        }

        internal static bool EqualsInternal<TK, T1, T2>(IDictionary<TK, T1> x, IDictionary<TK, T2> y)
        {
            return DictionaryEqualityComparer<TK, T1, T2>.Instance.Equals(x, y);
        }
    }
}
