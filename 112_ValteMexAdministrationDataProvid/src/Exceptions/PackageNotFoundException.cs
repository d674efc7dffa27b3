/*
 * Exception for a package missing from the product catalog; the id/version constructor produces
 * "Package id:version not found in product catalog.", while the other takes a ready-made message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class PackageNotFoundException : Exception
    {
        public PackageNotFoundException(string message) : base(message)
        {
        }

        public PackageNotFoundException(string id, Version version) : base($"Package {id}:{version} not found in product catalog.")
        {
        }

        protected PackageNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
