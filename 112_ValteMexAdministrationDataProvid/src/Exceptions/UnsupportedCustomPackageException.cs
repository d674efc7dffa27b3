/*
 * Exception for a custom product or component whose IsAutomaticUpdateAvailable is false, which the
 * message states cannot be injected; the id and version appear in it as [id:version].
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class UnsupportedCustomPackageException : Exception
    {
        public UnsupportedCustomPackageException(string id, Version version)
            : base($"Specified custom product/component [{id}:{version}] with IsAutomaticUpdateAvailable=false is not supported for injection.")
        {
        }

        protected UnsupportedCustomPackageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
