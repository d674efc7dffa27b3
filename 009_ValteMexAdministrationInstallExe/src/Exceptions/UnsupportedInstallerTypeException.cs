using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.InstallExecutor.Exceptions
{
    [Serializable]
    public class UnsupportedInstallerTypeException : Exception
    {
        public UnsupportedInstallerTypeException(string message)
            : base(message)
        { }

        protected UnsupportedInstallerTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
