/*
 * Exception whose parameterless constructor always uses a fixed message about failing to get
 * installer metadata from the main poller's administration service. The protected constructor
 * restores the exception during runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class CannotGetInstallerMetadataException : Exception
    {
        private const string ErrorMessage =
            "Could not get installer metadata from administration service on main polling engine. Please contact " +
            "ValteMex support.";

        public CannotGetInstallerMetadataException() : base(ErrorMessage)
        {
        }

        protected CannotGetInstallerMetadataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
