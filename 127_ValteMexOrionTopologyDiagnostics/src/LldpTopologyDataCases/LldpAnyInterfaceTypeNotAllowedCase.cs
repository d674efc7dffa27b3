/*
 * Reports true when at least one record both carries an interface type outside the configured
 * allowed list and otherwise qualifies as a matched link. The allowed types are read from the
 * configuration provider on each evaluation, and an empty sequence yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpAnyInterfaceTypeNotAllowedCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        /// <summary>
        /// The provider is required; construction throws ArgumentNullException when it is null.
        /// </summary>
        public LldpAnyInterfaceTypeNotAllowedCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            IReadOnlyCollection<int> interfaceTypes = _configurationProvider.GetAllowedInterfaceTypes();

            // A type counts as disallowed only when it has a value, so a null source or target
            // type never triggers this case. Three match routes are accepted: remote IP with a
            // valid system name, system name alone, or the target node's IP list by address and
            // port with a valid system name. Each route also needs the remote port ID match and a
            // source interface found either by local port or through the port-interface map.
            return data.Any(r =>
                ((r.SourceInterfaceType.HasValue && !interfaceTypes.Contains(r.SourceInterfaceType.Value)) ||
                 (r.TargetInterfaceType.HasValue && !interfaceTypes.Contains(r.TargetInterfaceType.Value))) &&
                ((r.IsMatchTargetNodeByRemoteIpAddress &&
                  r.IsMatchTargetInterfaceByRemotePortId &&
                  (r.IsMatchSourceInterfaceByLocalPort || (r.IsMatchSourceNodePortInterfaceMapByLocalPort && r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) &&
                  r.IsRemoteSysNameValid) ||
                 (r.IsMatchTargetNodeBySysName &&
                  r.IsMatchTargetInterfaceByRemotePortId &&
                  (r.IsMatchSourceInterfaceByLocalPort || (r.IsMatchSourceNodePortInterfaceMapByLocalPort && r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex))) ||
                 (r.IsMatchTargetNodeIpAddressesByRemoteIpAddress &&
                  r.IsMatchTargetNodeIpAddressesByRemotePort &&
                  r.IsMatchTargetInterfaceByRemotePortId &&
                  (r.IsMatchSourceInterfaceByLocalPort || (r.IsMatchSourceNodePortInterfaceMapByLocalPort && r.IsMatchSourceNodeInterfaceByPortInterfaceMapIndex)) &&
                  r.IsRemoteSysNameValid)));
        }
    }
}
