/*
 * Reports whether any LLDP record whose source interface type is present and allowed had its
 * source interface and target node resolved while its target interface was not. The configured
 * types are fetched once per call, an empty sequence gives false, and the target interface type is
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpTargetInterfaceIsMissingCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public LldpTargetInterfaceIsMissingCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            var interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();
            // Example on the IP-addresses path: node IP addresses matched by remote IP, remote
            // port not matched, port id matched, source found by local port and sysname valid
            // gives true, because the remote-port and port id pair is not fully true. The sysname
            // path again skips the sysname validity check.
            return data.Any(r => r.SourceInterfaceType.HasValue
                && interfaceTypes.Contains(r.SourceInterfaceType.Value) && ((r.IsMatchTargetNodeByRemoteIpAddress &&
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
