/*
 * Guard helpers that throw standard argument exceptions when a precondition fails and return
 * silently otherwise. They are marked DebuggerStepThrough, so the debugger steps over them and
 * stops on the caller's line instead.
 */
using System;

namespace ValteMex.Data.Utility
{
    internal static class ArgumentCheck
    {
        [System.Diagnostics.DebuggerStepThrough]
        internal static void NotNull<T>(T value, string argumentName)
        {
            // For a non-nullable value type T this comparison is always false, so the check
            // rejects only null references and empty nullables.
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static void NotNullOrEmpty(string value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }

            // Null and empty are told apart: null gives ArgumentNullException and "" gives
            // ArgumentException, while whitespace such as " " passes.
            if (value.Length == 0)
            {
                throw new ArgumentException(string.Format("{0} is empty", argumentName), argumentName);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static void NotNegative(int value, string argumentName)
        {
            // Zero is allowed; only values below zero throw.
            if (value < 0)
            {
                throw new ArgumentException(string.Format("{0} is negative", argumentName), argumentName);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static void Equals<T>(T value, T expectedValue, string argumentName) where T : IEquatable<T>
        {
            // Equals is called on value, so value must not be a null reference. For example,
            // Equals(3, 4, "n") throws with "n is not equal to 4".
            if (!value.Equals(expectedValue))
            {
                throw new ArgumentException(string.Format("{0} is not equal to {1}", argumentName, expectedValue), argumentName);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static void IsOfType<T>(object argument, string argumentName)
        {
            if (!(argument is T))
            {
                throw new ArgumentException(string.Format("{0} is not of type {1}", argumentName, typeof(T).FullName));
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static void IsOfTypeOrNull<T>(object argument, string argumentName)
        {
            // A null argument passes here, unlike in IsOfType<T>, where null fails the is test and
            // throws.
            if (argument != null && !(argument is T))
            {
                throw new ArgumentException(string.Format("{0} is not of type {1}", argumentName, typeof(T).FullName));
            }
        }
    }
}
