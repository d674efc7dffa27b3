/*
 * Reports whether any LLDP record has a target interface type that is present but outside the
 * configured allowed set, while the target side resolved and the source interface did not. The
 * source interface type is not examined. It mirrors the source-missing case with the allowed-set
 * test inverted, so a record with a null target type fires neither case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpSourceInterfaceIsMissingAndTargetInterfaceNotAllowedCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public LldpSourceInterfaceIsMissingAndTargetInterfaceNotAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            var interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();
            // The source side fails only when the direct local-port match is false and at least
            // one of the two port-interface map checks is false, which is the negation of the
            // resolution rule in the allowed case. Example: local port false, map by local port
            // true and map index false leaves the source missing.
            return data.Any(r => r.TargetInterfaceType.HasValue
                && !interfaceTypes.Contains(r.TargetInterfaceType.Value)
                && ((r.IsMatchTargetNodeByRemoteIpAddress && r.IsMatchTargetInterfaceByRemotePortId &&
               !r.IsMatchSourceInterfaceByLocalPort &&
                      (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                       !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex) && r.IsRemoteSysNameValid)
                    || (r.IsMatchTargetNodeBySysName && r.IsMatchTargetInterfaceByRemotePortId &&
                        !r.IsMatchSourceInterfaceByLocalPort &&
                        (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                         !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex))

                    || (r.IsMatchTargetNodeIpAddressesByRemoteIpAddress && r.IsMatchTargetNodeIpAddressesByRemotePort &&
                        r.IsMatchTargetInterfaceByRemotePortId &&
                        !r.IsMatchSourceInterfaceByLocalPort &&
                        (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                         !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex) && r.IsRemoteSysNameValid)));
        }
    }
}
