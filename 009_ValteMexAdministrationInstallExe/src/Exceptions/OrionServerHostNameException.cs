using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.InstallExecutor.Exceptions
{
    [Serializable]
    public class OrionServerHostNameException : Exception
    {
        public OrionServerHostNameException(string message)
            : base(message)
        { }

        protected OrionServerHostNameException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
