/*
 * Declares a serializable exception for an unrecognized license type, with the serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework
{
    [Serializable]
    public class UnknownLicenseTypeException : Exception
    {
        public UnknownLicenseTypeException() {}
        protected UnknownLicenseTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
