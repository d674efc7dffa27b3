/*
 * Flags a CDP record whose source interface matched by index but whose target interface was not
 * resolved, where the source interface type is outside the allowed set. It differs from the
 * target-missing case only by negating the allowed-type test, so a single record with a source
 * type satisfies at most one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpTargetInterfaceMissingWithSourceInterfaceNotAllowedCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpTargetInterfaceMissingWithSourceInterfaceNotAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();

            // A null source type skips the record. Example: with allowed {1, 2}, source type 3,
            // source matched by index, target IP matched and no target interface match gives true.
            return data.Any(r => r.SourceInterfaceType.HasValue &&
                                 (!allowedIfTypes.Contains(r.SourceInterfaceType.Value)
                                 && IsMatchSourceButNotTarget(r)));
        }
        
        /// <summary>
        /// This rule is identical to the target-missing case's helper, so the two must change
        /// together.
        /// </summary>
        private static bool IsMatchSourceButNotTarget(CdpTopologyDataRecord r)
        {
            return r.IsMatchSourceInterfaceByIndex &&
                   (r.IsMatchByTargetNodeIpAddress || r.IsMatchTargetIpAddress) &&
                   ((!r.IsMatchTargetInterfaceByName || r.IsMatchTargetIpAddress) && 
                    (!r.IsMatchTargetInterfaceByIndex || r.IsMatchTargetIpAddress) &&
                    ((!r.IsMatchTargetInterfaceByName || !r.IsMatchInterfaceByTargetIpAddressIndex ||
                      !r.IsMatchDeviceIdByTargetPhysicalAddress) &&
                     (!r.IsMatchTargetInterfaceByIndex || !r.IsMatchInterfaceByTargetIpAddressIndex ||
                      !r.IsMatchDeviceIdByTargetPhysicalAddress)));
        }
    }
}
