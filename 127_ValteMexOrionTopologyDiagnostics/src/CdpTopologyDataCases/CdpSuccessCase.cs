/*
 * Reports a usable CDP link when some record has both interface types set, both types are in the
 * configured allowed set, and the record matches at both ends. Evaluate reads the allowed types
 * once per call, and an empty record set returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpSuccessCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpSuccessCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();

            return data.Any(r => r.SourceInterfaceType.HasValue && r.TargetInterfaceType.HasValue &&
                                 allowedIfTypes.Contains(r.SourceInterfaceType.Value) &&
                                 allowedIfTypes.Contains(r.TargetInterfaceType.Value) && 
                                 IsMatchSourceAndTarget(r));
        }

        /// <summary>
        /// Both-ends rule: the source is matched by index, the target by name or index, and there
        /// is target IP evidence. Without a node IP match, the record needs the target IP match and
        /// either the address index match or the physical address match.
        /// </summary>
        private static bool IsMatchSourceAndTarget(CdpTopologyDataRecord r)
        {
            return r.IsMatchSourceInterfaceByIndex &&
                   (r.IsMatchTargetInterfaceByName || r.IsMatchTargetInterfaceByIndex) &&
                   (r.IsMatchByTargetNodeIpAddress || r.IsMatchTargetIpAddress) &&
                   (r.IsMatchByTargetNodeIpAddress || r.IsMatchInterfaceByTargetIpAddressIndex ||
                    r.IsMatchDeviceIdByTargetPhysicalAddress);
        }
    }
}
