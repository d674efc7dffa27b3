/*
 * Flags a CDP record whose source interface matched by index and whose source interface type is
 * allowed, but whose target interface was not resolved. Evaluate reads the allowed types once per
 * call, and a null source type excludes the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpTargetInterfaceMissingCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        private readonly ICalculationConfigurationProvider _configurationProvider;

        public CdpTargetInterfaceMissingCase(ICalculationConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
        }

        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            var allowedIfTypes = _configurationProvider.GetAllowedInterfaceTypes();

            return data.Any(r => r.SourceInterfaceType.HasValue &&
                                 (allowedIfTypes.Contains(r.SourceInterfaceType.Value)
                                 && IsMatchSourceButNotTarget(r)));
        }

        /// <summary>
        /// If the target interface matched by name or index, the record counts only when the target
        /// IP matched and the address index and physical address matches are not both true.
        /// Example: source index, node IP and target name matched without target IP gives false; no
        /// target interface match with target IP gives true.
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
