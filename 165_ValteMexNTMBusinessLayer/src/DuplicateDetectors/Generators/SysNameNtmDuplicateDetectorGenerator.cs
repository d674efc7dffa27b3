/*
 * Internal counterpart of the IP address generator: each Generate call returns a new
 * SysNameNtmDuplicateDetector, and Description reports the SysName entry among the known detector
 * names.
 */
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Generators
{
    internal class SysNameNtmDuplicateDetectorGenerator : INtmDuplicateDetectorGenerator
    {
        /// <inheritdoc />
        public INtmDuplicateDetector Generate()
        {
            return new SysNameNtmDuplicateDetector();
        }

        /// <inheritdoc />
        public string Description => KnownNtmDuplicateDetectors.SysNameDetector;
    }
}
