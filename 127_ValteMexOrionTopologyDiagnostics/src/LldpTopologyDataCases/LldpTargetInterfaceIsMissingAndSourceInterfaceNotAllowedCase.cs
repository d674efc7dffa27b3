/*
 * Reports whether any LLDP record has a present source interface type outside the allowed set, a
 * resolved source interface and a matched target node, but no matched target interface. The target
 * interface type is not examined. With the allowed test flipped it mirrors the target-missing
 * case, and a null source type fires neither case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpTargetInterfaceIsMissingAndSourceInterfaceNotAllowedCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public LldpTargetInterfaceIsMissingAndSourceInterfaceNotAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            var interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();
            // Source resolution uses the same rule as the allowed case: a direct local-port match,
            // or both port-interface map checks. On the IP-addresses path the target counts as
            // missing when the remote-port match and the port id match are not both true. The
            // other two paths need the port id match itself to be false.
            return data.Any(r => r.SourceInterfaceType.HasValue
              && !interfaceTypes.Contains(r.SourceInterfaceType.Value) && ((r.IsMatchTargetNodeByRemoteIpAddress &&
                  !r.IsMatchTargetInterfaceByRemotePortId && (r.IsMatchSourceInterfaceByLocalPort
                                                              || (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                                                                  r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) && r
                      .IsRemoteSysNameValid)
                  || (r.IsMatchTargetNodeBySysName && !r.IsMatchTargetInterfaceByRemotePortId &&
                      (r.IsMatchSourceInterfaceByLocalPort ||
                       (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                        r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)))

                  || (r.IsMatchTargetNodeIpAddressesByRemoteIpAddress && !(r.IsMatchTargetNodeIpAddressesByRemotePort &&
                          r.IsMatchTargetInterfaceByRemotePortId) &&
                      (r.IsMatchSourceInterfaceByLocalPort ||
                       (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                        r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) && r.IsRemoteSysNameValid)));
        }
    }
}
