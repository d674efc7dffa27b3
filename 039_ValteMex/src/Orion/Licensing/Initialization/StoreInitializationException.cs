/*
 * Defines an exception type with the three standard constructors, each passing straight to
 * Exception and adding no members; the type is excluded from code coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.Licensing.Initialization
{
    [ExcludeFromCodeCoverage]
    public class StoreInitializationException : Exception
    {
        public StoreInitializationException()
        {
        }

        public StoreInitializationException(string message) : base(message)
        {
        }

        public StoreInitializationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
