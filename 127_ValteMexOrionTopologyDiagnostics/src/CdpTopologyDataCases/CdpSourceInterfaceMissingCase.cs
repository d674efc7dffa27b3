/*
 * Flags a CDP record whose target side was found but whose source interface was not matched by
 * index, while the target interface type is allowed. Evaluate loads the allowed types once per
 * call, and a null target type excludes the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpSourceInterfaceMissingCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpSourceInterfaceMissingCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();

            return data.Any(r => r.TargetInterfaceType.HasValue &&
                                 (allowedIfTypes.Contains(r.TargetInterfaceType.Value)
                                 && IsMatchTargetButNotSource(r)));
        }
        
        /// <summary>
        /// This is the both-ends rule with the source index match required to be false. The target
        /// must still match by name or index. Without a node IP match, the record needs the target
        /// IP match plus the address index or physical address match.
        /// </summary>
        private static bool IsMatchTargetButNotSource(CdpTopologyDataRecord r)
        {
            return !r.IsMatchSourceInterfaceByIndex && 
                   (r.IsMatchTargetInterfaceByName || r.IsMatchTargetInterfaceByIndex) &&
                   (r.IsMatchByTargetNodeIpAddress || r.IsMatchTargetIpAddress) &&
                   (r.IsMatchByTargetNodeIpAddress || r.IsMatchInterfaceByTargetIpAddressIndex ||
                    r.IsMatchDeviceIdByTargetPhysicalAddress);
        }
    }
}
