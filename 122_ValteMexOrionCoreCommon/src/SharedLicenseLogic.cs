/*
 * Works out how many licensed elements of one type a given polling engine may use when one license
 * count is shared across engines. Engines are walked in ascending id order, and each engine's
 * usage draws on the shared pool before the engines after it. The current engine's allowance is
 * therefore the total limit minus the usage of lower-numbered engines, or zero once those engines
 * already exceed it. The feature manager is injected, or a new FeatureManager is created by
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.Models.Licensing;

namespace ValteMex.Orion.Core.Common
{
    public class SharedLicenseLogic : ISharedLicenseLogic
    {
        private static readonly Log log = new Log();
        private readonly IFeatureManager manager;

        public SharedLicenseLogic() : this(new FeatureManager()) { }

        public SharedLicenseLogic(IFeatureManager manager)
        {
            this.manager = manager;
        }

        public int GetLicensedElementsForPoller(int currentEngineId, string elementName, int? possibleMaxElementCount = null)
        {
            int xOrgOutAll = 0;
            // A caller-supplied limit replaces the feature-manager lookup.
            int maxElementCount = possibleMaxElementCount ?? manager.GetMaxElementCount(elementName);

            var xOrigInfo = manager.GetCountOfElementsPerEngine(elementName);
            // With no usage data, or a single entry with zero elements, the engine gets the whole
            // limit.
            if (xOrigInfo == null || xOrigInfo.Count == 0 || (xOrigInfo.Count == 1 && xOrigInfo[0].Count == 0))
            {
                log.DebugFormat("Probably no device (with type '{0}') was assigned to any poller or something wrong with retrieving informations about count of elements per engine.", elementName);
                log.DebugFormat("Max count of devices ({0}) was returned.", maxElementCount);
                return maxElementCount;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Max possible count of devices without shared licence logic : {0}", maxElementCount);
                LogCountsPerEngine(elementName, xOrigInfo);
            }

            // Null when no entry has an engine id; the comparison x <= null is then false, the
            // loop never runs, and the full limit is returned.
            int? maxEngineId = xOrigInfo.Where(p => p.EngineId.HasValue).Max(p => p.EngineId);
            var xOrigInfoDictionary = xOrigInfo.ToDictionary(p => p.EngineId, u => u.Count);

            // Example: limit 100, engine 1 uses 60, engine 2 uses 30, engine 3 uses 50, current
            // engine 3. The running totals are 60 and 90, which never pass 100. At engine 3 the
            // total is 140, so the result is 100 - (140 - 50) = 10. Ids with no entry are skipped.
            // If the current engine has no entry, the full limit is returned unless an earlier
            // engine pushed the total over the limit.
            for (int x = 1; x <= maxEngineId; x++)
            {
                int xOrgOut;
                if (xOrigInfoDictionary.TryGetValue(x, out xOrgOut))
                {
                    xOrgOutAll += xOrgOut;

                    if (x == currentEngineId)
                    {
                        // The previous iteration confirmed that the lower engines' total is at
                        // most the limit, so the result here is never negative.
                        maxElementCount -= (xOrgOutAll - xOrgOut);
                        break;
                    }
                    else if (x < currentEngineId && xOrgOutAll > maxElementCount)
                    {
                        // Lower-numbered engines already use more than the whole limit, so nothing
                        // remains for this engine.
                        maxElementCount = 0;
                        break;
                    }
                }
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Final count of licensed devices for engine {0} is {1}", currentEngineId, maxElementCount);
            }

            return maxElementCount;
        }

        private void LogCountsPerEngine(string elementType, IEnumerable<CountOfElementsItem> counts)
        {
            log.DebugFormat("Count of elements per engine for {0} (shared licence logic)", elementType);

            foreach (var item in counts)
            {
                log.DebugFormat("EngineId: {0} Count: {1}", item.EngineId, item.Count);
            }
        }
    }
}
