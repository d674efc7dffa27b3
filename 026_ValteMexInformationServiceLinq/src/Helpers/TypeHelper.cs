/*
 * Reflection helpers that find which IEnumerable<T> a type implements and its T, and that
 * recognise compiler-generated anonymous types. FindIEnumerable does the search for both
 * GetElementType and IsIEnumerable: it checks arrays, then the type's own generic arguments, then
 * its interfaces recursively, then its base classes. String is excluded, so it is never treated as
 * a sequence of chars.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// A few helper methods
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// Gets type of element from sequence type
        /// </summary>
        /// <param name="seqType">Type of sequence</param>
        /// <returns>Element type</returns>
        public static Type GetElementType(Type seqType)
        {
            // byte[] is kept as one value rather than a sequence, so byte[] gives byte[] while
            // int[] gives int.
            if (seqType == typeof(Byte[]))
            {
                return seqType;
            }
            Type ienum = FindIEnumerable(seqType);
            if (ienum == null)
            {
                // Types that are not sequences return themselves, for example int gives int and
                // string gives string.
                return seqType;
            }
            return ienum.GetGenericArguments()[0];
        }

        /// <summary>
        /// Indicates if we are able to know the real projection type or not
        /// </summary>        
        public static Boolean IsUnknownType(Type type)
        {
            // A type counts as anonymous only if it is marked compiler-generated, is generic, has
            // "AnonymousType" in its name and its name starts with "<>" or "VB$".
            if (Attribute.IsDefined(type, typeof(CompilerGeneratedAttribute), false)
                && type.IsGenericType && type.Name.Contains("AnonymousType"))
            {
                if ((type.Name.StartsWith("<>") || type.Name.StartsWith("VB$")) && (type.Attributes & TypeAttributes.AnsiClass) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether type implements IENumerable
        /// </summary>
        /// <param name="seqType">Type of sequence</param>
        /// <returns>Goal</returns>
        public static bool IsIEnumerable(Type seqType)
        {
            return FindIEnumerable(seqType) != null;
        }

        private static Type FindIEnumerable(Type seqType)
        {
            if (seqType == null || seqType == typeof(String))
            {
                return null;
            }

            if (seqType.IsArray)
            {
                return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
            }

            if (seqType.IsGenericType)
            {
                // Each generic argument T is tried as IEnumerable<T>, so List<int> gives
                // IEnumerable<int>; for Dictionary<string,int> neither argument fits, and the
                // interface search ends at IEnumerable<KeyValuePair<string,int>>.
                foreach (Type arg in seqType.GetGenericArguments())
                {
                    Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);

                    if (ienum.IsAssignableFrom(seqType))
                    {
                        return ienum;
                    }
                }
            }

            Type[] ifaces = seqType.GetInterfaces();
            if (ifaces != null && ifaces.Length > 0)
            {
                foreach (Type iface in ifaces)
                {
                    Type ienum = FindIEnumerable(iface);
                    if (ienum != null)
                    {
                        return ienum;
                    }
                }
            }

            // The base-class walk stops before object, which implements no IEnumerable<T>.
            if (seqType.BaseType != null && seqType.BaseType != typeof(object))
            {
                return FindIEnumerable(seqType.BaseType);
            }

            // Null means "not a sequence", which GetElementType turns into the type itself.
            return null;
        }
    }
}
