/*
 * Compares by reference only: two values are equal only when they are the same instance, and
 * hashes ignore any overridden GetHashCode.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class IdentityEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        public int GetHashCode(T value)
        {
            return RuntimeHelpers.GetHashCode(value);
        }

        public bool Equals(T left, T right)
        {
            return ReferenceEquals(left, right);
        }
    }
}
