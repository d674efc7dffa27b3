/*
 * Reports whether any LLDP record links, through one of the three target-node paths, to a target
 * interface of an allowed type that was found by remote port id, while its source interface could
 * not be resolved. An empty sequence gives false, and the source interface type is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpSourceInterfaceIsMissingCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public LldpSourceInterfaceIsMissingCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            var interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();
            // The target node may match by remote IP or by node IP addresses plus remote port,
            // each of which also needs a valid remote sysname, or by sysname alone without that
            // check. Example: sysname match, port id match, no local port match and no map index
            // match returns true even with an invalid sysname.
            return data.Any(r => r.TargetInterfaceType.HasValue
           && interfaceTypes.Contains(r.TargetInterfaceType.Value)
           && ((r.IsMatchTargetNodeByRemoteIpAddress && r.IsMatchTargetInterfaceByRemotePortId &&
               !r.IsMatchSourceInterfaceByLocalPort &&
               (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex) && r.IsRemoteSysNameValid)
                || (r.IsMatchTargetNodeBySysName && r.IsMatchTargetInterfaceByRemotePortId &&
                    !r.IsMatchSourceInterfaceByLocalPort && (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                                                             !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex))

                || (r.IsMatchTargetNodeIpAddressesByRemoteIpAddress && r.IsMatchTargetNodeIpAddressesByRemotePort &&
                    r.IsMatchTargetInterfaceByRemotePortId &&
                    !r.IsMatchSourceInterfaceByLocalPort &&
                    (!r.IsMatchSourceNodePortInterfaceMapByLocalPort ||
                     !r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex) && r.IsRemoteSysNameValid)));
        }
    }
}
