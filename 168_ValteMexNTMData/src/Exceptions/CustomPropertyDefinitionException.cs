/*
 * Exception subclass that adds no members and offers the usual empty, message and
 * message-with-inner-exception constructors.
 */
using System;

namespace ValteMex.NTM.Data.Exceptions
{
    public class CustomPropertyDefinitionException : Exception
    {
        public CustomPropertyDefinitionException()
        { }

        public CustomPropertyDefinitionException(string message) : base(message)
        { }

        public CustomPropertyDefinitionException(string message, Exception exception) : base(message, exception)
        { }
    }
}
