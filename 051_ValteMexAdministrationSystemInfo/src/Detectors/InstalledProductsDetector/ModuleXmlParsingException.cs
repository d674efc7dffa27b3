using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    /// <summary>
    /// Serializable, with the protected serialization constructor below, so the exception can cross
    /// an application domain or remoting boundary.
    /// </summary>
    [Serializable]
    public class ModuleXmlParsingException : Exception
    {
        /// <summary>
        /// The standard set of exception constructors, kept so that every usual way of creating and
        /// wrapping the exception is available.
        /// </summary>
        public ModuleXmlParsingException()
        {
        }

        public ModuleXmlParsingException(string message)
            : base(message)
        {
        }

        public ModuleXmlParsingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        // A constructor is needed for serialization when an
        // exception is propagated from a remoting server to the client.
        protected ModuleXmlParsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
