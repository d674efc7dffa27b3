/*
 * Builds the ordered list of duplicate detectors from configuration. Each configured entry is
 * resolved by name through the detector factory into a generator, and the detector it generates
 * receives the entry's priority. Entries that cannot be resolved are logged and left out rather
 * than stopping the whole build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Configuration;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common
{
    public class NtmDuplicateDetectorProvider : INtmDuplicateDetectorProvider
    {
        private static readonly Log _log = new Log();

        INtmDuplicateDetectorGenerator TryToCreateDetectorGenerator(NtmDuplicateDetectorElement detectorInfo, INtmDuplicateDetectorFactory detectorFactory)
        {
            INtmDuplicateDetectorGenerator detectorGen = null;
            try
            {
                // Any exception from resolving the name or constructing the generator is logged
                // here and becomes a null, which the caller treats as skip.
                detectorGen = detectorFactory.Create(detectorInfo.NtmDetectorName);
            }
            catch (Exception exc)
            {
                _log.Error($"Error during creating generator for '{detectorInfo.NtmDetectorName}' detector  of discovery results", exc);
            }

            return detectorGen;
        }

        public IEnumerable<INtmDuplicateDetector> CreateDetectors(NtmDuplicateDetectorsConfiguration configuration)
        {
            INtmDuplicateDetectorFactory factory = NtmDuplicateDetectorFactory.GetInstance();
            List<INtmDuplicateDetector> detectorList = new List<INtmDuplicateDetector>();
            // Ascending priority sets the list order: for priorities 3, 0 and 1 the loop sees 0,
            // 1, 3, skips 0, and returns detectors for 1 then 3.
            foreach (NtmDuplicateDetectorElement detectorInfo in configuration.NtmDuplicateDetectors.OrderBy(info => info.Priority))
            {
                // Priority 0 excludes an entry entirely.
                if (detectorInfo.Priority != 0)
                {
                    INtmDuplicateDetectorGenerator generator = TryToCreateDetectorGenerator(detectorInfo, factory);

                    if (generator != null)
                    {
                        // Generate runs outside the try block, so an exception thrown here
                        // propagates to the caller.
                        INtmDuplicateDetector detectorImpl = generator.Generate();
                        detectorImpl.Priority = detectorInfo.Priority;
                        detectorList.Add(detectorImpl);
                    }
                }
            }
            return detectorList;
        }

        public IEnumerable<INtmDuplicateDetector> CreateDetectors()
        {
            return CreateDetectors(NtmDuplicateDetectorsConfiguration.GetConfiguration());
        }
    }
}
