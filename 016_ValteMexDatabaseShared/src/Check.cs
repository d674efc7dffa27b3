using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Database.Shared
{
    /// <summary>
    /// Contains static methods to help validation of state, parameters, etc.
    /// </summary>
    /// <remarks>
    /// See (http://www.codeproject.com/Articles/15350/Design-By-Contract-for-C?pgr=1)
    /// for explanation and further reading.
    /// </remarks>
    [ExcludeFromCodeCoverage]
    public static class Check
    {
        /// <summary>
        /// Checks that a Boolean is <c>true</c>. This method is intended to check method arguments for validity.
        /// </summary>
        /// <param name="predicate">The Boolean that is being checked.</param>
        /// <param name="parameterName">The name of parameter that is receiving value of <paramref name="predicate"/>.</param>
        /// <param name="message">The message for the thrown exception.</param>
        /// <exception cref="ArgumentException">Thrown when <paramref name="predicate"/> is not <c>true</c>.</exception>
        [DebuggerStepThrough]
        public static void Assert(bool predicate, string parameterName, string message)
        {
            // Any false value throws, so callers write the condition they expect to hold, not the
            // failure case.
            if (predicate == false)
            {
                // ArgumentException takes the message first and the parameter name second, the
                // reverse of this method's own parameter order.
                throw new ArgumentException(message, parameterName);
            }
        }
		
		/// <summary>
		/// Checks that a Boolean is <c>true</c>. This method is intended to check object state or a return result.
		/// </summary>
		/// <param name="predicate">The Boolean that is being checked.</param>
		/// <param name="message">The message for the thrown exception.</param>
		/// <exception cref="InvalidOperationException">Thrown when <paramref name="predicate"/> is not <c>true</c>.</exception>
		[DebuggerStepThrough]
		public static void AssertState(bool predicate, string message)
		{
			// Unlike Assert, no parameter name is carried, because the failure is in object state
			// rather than in one argument.
			if (predicate == false)
			{
				throw new InvalidOperationException(message);
			}
		}

        /// <summary>
        /// Checks that a value is not <c>null</c>. This method is intended to check method arguments for validity.
        /// </summary>
        /// <typeparam name="T">Type of value to be checked.</typeparam>
        /// <param name="value">The value that is being checked.</param>
        /// <param name="parameterName">The name of parameter that is receiving value of <paramref name="value" />.</param>
        /// <returns>The validated value.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="value" /> is <c>null</c>.</exception>
        [DebuggerStepThrough]
        public static T NotNull<T>(T value, string parameterName)
        {
            // ReferenceEquals is used so a type overloading == cannot hide a null; for value types
            // T the check is always false and the value is returned unchanged.
            if (ReferenceEquals(value, null))
            {
                throw new ArgumentNullException(parameterName);
            }

            return value;
        }

        /// <summary>
        /// Checks that a value is not <c>null</c> or empty (blank). This method is intended to check method arguments for validity.
        /// </summary>
        /// <param name="value">The value that is being checked.</param>
        /// <param name="parameterName">The name of parameter that is receiving value of <paramref name="value" />.</param>
        /// <returns>The validated value.</returns>
        /// <exception cref="ArgumentException">Thrown if <paramref name="value" /> is <c>null</c> or empty (blank).</exception>
        [DebuggerStepThrough]
        public static string NotEmpty(string value, string parameterName)
        {
            // Whitespace-only strings count as empty, so "   " is rejected as well as null and "".
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Argument '" + parameterName + "' is empty or null.", parameterName);
            }

            // Returning the value lets a caller check and assign in one expression.
            return value;
        }
    }
}
