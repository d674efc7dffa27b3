/*
 * Guard helpers that throw when an argument is null, blank, empty or fails a condition. The
 * generic overloads let the caller pick the exception type, which Activator creates, and the plain
 * overloads pick ArgumentNullException, ArgumentException or InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Contract.Utils
{
    public static class Require
    {
        public static void NotNull(object obj)
        {
            NotNull<ArgumentNullException>(obj);
        }

        public static void NotNull<TEx>(object obj)
            where TEx : Exception
        {
            if (obj == null)
                throw Activator.CreateInstance<TEx>();
        }

        public static void NotNull<TEx>(object obj, string paramName)
            where TEx : Exception
        {
            if (obj == null)
                throw (Exception)Activator.CreateInstance(typeof(TEx), paramName);
        }

        public static void NotNull(object obj, string paramName)
        {
            NotNull<ArgumentNullException>(obj, paramName);
        }

        public static void NotEmpty(string str)
        {
            NotEmpty<ArgumentException>(str);
        }

        public static void NotEmpty<TEx>(string str)
            where TEx : Exception
        {
            // IsNullOrWhiteSpace means that null, "" and "   " all throw.
            if (string.IsNullOrWhiteSpace(str))
                throw (Exception)Activator.CreateInstance(typeof(TEx));
        }

        public static void NotEmpty(string str, string paramName)
        {
            NotEmpty<ArgumentException>(str, paramName);
        }

        public static void NotEmpty<TEx>(string str, string paramName)
            where TEx : Exception
        {
            if (string.IsNullOrWhiteSpace(str))
                throw (Exception)Activator.CreateInstance(typeof(TEx), paramName);
        }

        public static void NotEmpty<T>(IEnumerable<T> enumerable)
        {
            NotNull(enumerable);

            // Any starts an enumeration and stops at the first element, so a one-shot sequence
            // loses that element to this check.
            if (!enumerable.Any())
                throw new ArgumentException();
        }

        public static void NotEmpty<T>(IEnumerable<T> enumerable, string paramName)
        {
            NotNull(enumerable, paramName);

            if (!enumerable.Any())
                throw new ArgumentException($"Collection parameter '{paramName}' cannot be empty");
        }

        public static void IsValidUri(string str, string paramName)
        {
            // Only absolute URIs pass, so a relative path such as "folder/file" throws, and so
            // does a null string.
            if (!Uri.IsWellFormedUriString(str, UriKind.Absolute))
                throw new ArgumentException($"String parameter '{paramName}' is not valid Uri");
        }

        public static void Constraint(Func<bool> predicate, string comment)
        {
            Constraint<InvalidOperationException>(predicate, comment);
        }

        public static void Constraint<TEx>(Func<bool> predicate, string comment)
            where TEx : Exception
        {
            // The predicate runs only when this is called, and the message is prefixed with
            // "Constraint failed: "; TEx needs a constructor taking one string.
            if (!predicate())
                throw (Exception)Activator.CreateInstance(typeof(TEx), string.Format("Constraint failed: {0}", comment));
        }
    }
}
