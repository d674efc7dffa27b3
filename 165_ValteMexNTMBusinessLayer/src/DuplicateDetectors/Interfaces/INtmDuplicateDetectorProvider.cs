/*
 * Internal contract for producing a sequence of duplicate detectors on demand.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces
{
    internal interface INtmDuplicateDetectorProvider
    {
        IEnumerable<INtmDuplicateDetector> CreateDetectors();
    }
}
