/*
 * Flags a CDP record whose target side was found but whose source interface was not matched by
 * index, and whose target interface type is outside the allowed set. It mirrors the source-missing
 * case with the allowed test negated, so a single record with a target type satisfies at most one
 * of the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpSourceInterfaceMissingWithTargetInterfaceNotAllowedCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpSourceInterfaceMissingWithTargetInterfaceNotAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();

            // A null target type skips the record, so a record with an unknown target type
            // triggers neither this case nor the source-missing case.
            return data.Any(r => r.TargetInterfaceType.HasValue &&
                                 !allowedIfTypes.Contains(r.TargetInterfaceType.Value)
                                 && IsMatchTargetButNotSource(r));
        }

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
