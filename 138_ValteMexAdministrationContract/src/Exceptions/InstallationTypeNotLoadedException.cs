/*
 * Plain exception type that offers the standard four constructors, including the protected one for
 * runtime serialization, and adds no data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class InstallationTypeNotLoadedException : Exception
    {
        public InstallationTypeNotLoadedException( ) {}

        public InstallationTypeNotLoadedException(string message): base(message){}

        public InstallationTypeNotLoadedException(string message, Exception inner): base(message, inner){}

        protected InstallationTypeNotLoadedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
