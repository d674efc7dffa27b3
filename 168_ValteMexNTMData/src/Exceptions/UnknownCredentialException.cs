/*
 * ApplicationException subclass that carries only an optional message.
 */
using System;

namespace ValteMex.NTM.Data.Exceptions
{
    public class UnknownCredentialException : ApplicationException
    {
        public UnknownCredentialException()
        { }

        public UnknownCredentialException(string message)
            : base(message)
        { }
    } 
}
