/*
 * Signals that the computed list of items to install came out empty, using fixed message,
 * description, resolution and link texts; the protected constructor lets an instance be rebuilt
 * from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class FailedToCalculatePathException : BaseInstallerException
    {
        public FailedToCalculatePathException() : base(
            "Calculated list of items to install is empty.",
            "We failed to determine the appropriate list of items to install. All components or resources were filtered out.",
            "Please contact ValteMex support.",
            "https://support.vendor.example")
        {
        }
        
        protected FailedToCalculatePathException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
