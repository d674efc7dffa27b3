/*
 * Generator returning a new IpAddressNtmDuplicateDetector on every Generate call, described by the
 * IP address entry of the known detector names.
 */
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Generators
{
    public class IpAddressNtmDuplicateDetectorGenerator :  INtmDuplicateDetectorGenerator
    {
        /// <inheritdoc />
        public INtmDuplicateDetector Generate()
        {
            return new IpAddressNtmDuplicateDetector();
        }

        public string Description => KnownNtmDuplicateDetectors.IpAddressDetector;
    }
}
