/*
 * Flags a CDP link that matched at both ends but whose source or target interface type is not in
 * the configured allowed set. Evaluate loads the allowed types once per call and tests each record
 * with the shared match helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpNotAllowedInterfaceTypesCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpNotAllowedInterfaceTypesCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();
            
            // Records with a null type on either side are skipped. Example: with allowed {1, 2}, a
            // fully matched record with source type 1 and target type 3 gives true.
            return data.Any(r => r.SourceInterfaceType.HasValue && r.TargetInterfaceType.HasValue &&
                                 (!allowedIfTypes.Contains(r.SourceInterfaceType.Value) || !allowedIfTypes.Contains(r.TargetInterfaceType.Value))
                                 && IsMatchSourceAndTarget(r));
        }

        /// <summary>
        /// This is the same both-ends rule as the success case: source matched by index, target
        /// matched by name or index, plus target IP evidence.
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
