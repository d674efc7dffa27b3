/*
 * Offers small extension helpers for null checks, equality and emptiness.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Topology.Calculation
{
    public static class ObjectExtension
    {
        public static bool IsNull(this object instance)
        {
            return instance == null;
        }

        public static bool IsNotNull(this object instance)
        {
            return instance != null;
        }

        public static bool AllNull(params object[] items)
        {
            // With no arguments, All on the empty array returns true.
            return items.All(it => it == null);
        }

        public static bool IsEqual<T>(this T instance, T other) where T : System.IEquatable<T>
        {
            // A null instance counts as unequal even when other is also null.
            if (instance == null)
            {
                return false;
            }

            return instance.Equals(other);
        }

        public static bool IsEmpty<T>(this IEnumerable<T> instance)
        {
            // Any stops at the first element. A null sequence makes it throw
            // ArgumentNullException.
            return !instance.Any();
        }
    }
}
