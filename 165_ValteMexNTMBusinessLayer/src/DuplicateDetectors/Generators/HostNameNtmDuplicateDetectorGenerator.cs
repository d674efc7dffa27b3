using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Generators
{
    /// <summary>
    /// Class provides generation of hostname detector implementation
    /// </summary>
    public class HostNameNtmDuplicateDetectorGenerator : INtmDuplicateDetectorGenerator
    {
        /// <summary>
        /// Generates hostname detector implementation
        /// </summary>
        /// <returns></returns>
        public INtmDuplicateDetector Generate() => new HostNameNtmDuplicateDetector();

        /// <summary>
        /// Returns specified description for hostname detector implementation
        /// </summary>
        public string Description => KnownNtmDuplicateDetectors.HostNameDetector;
    }
}
