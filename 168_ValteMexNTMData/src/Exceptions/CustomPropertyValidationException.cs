/*
 * Exception subclass with no added members that carries only an optional message and inner
 * exception, letting callers catch this case on its own.
 */
using System;

namespace ValteMex.NTM.Data.Exceptions
{
    public class CustomPropertyValidationException : Exception
    {
        public CustomPropertyValidationException()
            : base()
        {
        }

        public CustomPropertyValidationException(string message) : base(message)
        {
        }

        public CustomPropertyValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
