/*
 * Reports whether any LLDP topology record has both interface types inside the configured allowed
 * set and a fully resolved link, meaning the target node, target interface and source interface
 * all matched. The allowed types are read from the configuration provider once per Evaluate call,
 * and an empty record sequence yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpBothInterfaceTypesAreAllowedCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public LldpBothInterfaceTypesAreAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            // Fetched once, outside the lambda, so every record is tested against the same set.
            var interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();
            // The target node can be resolved three ways: by remote IP, by sysname, or by the
            // node's IP addresses plus remote port. The first and third also need a valid remote
            // sysname, but the sysname path does not. In each path the source interface counts as
            // found by a direct local-port match or by both port-interface map checks.
            return data.Any(r => r.SourceInterfaceType.HasValue
                && interfaceTypes.Contains(r.SourceInterfaceType.Value)
                && r.TargetInterfaceType.HasValue
                && interfaceTypes.Contains(r.TargetInterfaceType.Value)
                && ((r.IsMatchTargetNodeByRemoteIpAddress && r.IsMatchTargetInterfaceByRemotePortId &&
                     (r.IsMatchSourceInterfaceByLocalPort ||
                      (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                       r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) && r.IsRemoteSysNameValid)
                    || (r.IsMatchTargetNodeBySysName && r.IsMatchTargetInterfaceByRemotePortId &&
                        (r.IsMatchSourceInterfaceByLocalPort ||
                         (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                          r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)))

                    || (r.IsMatchTargetNodeIpAddressesByRemoteIpAddress && r.IsMatchTargetNodeIpAddressesByRemotePort &&
                        r.IsMatchTargetInterfaceByRemotePortId &&
                        (r.IsMatchSourceInterfaceByLocalPort ||
                         (r.IsMatchSourceNodePortInterfaceMapByLocalPort &&
                          r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) && r.IsRemoteSysNameValid)));
        }
    }
}
