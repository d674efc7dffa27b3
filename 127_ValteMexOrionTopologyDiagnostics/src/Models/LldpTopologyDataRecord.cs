/*
 * Holds one row of LLDP neighbor data for a node: the local port, the remote port ID, system name
 * and IP address, nullable interface types for both ends, and boolean flags recording which
 * lookups succeeded. The LLDP case classes read only the flags and the interface types to choose a
 * diagnostic outcome.
 */
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class LldpTopologyDataRecord
    {
        [Display(Name = "Node ID")]
        public int NodeId { get; set; }
        [Display(Name = "Local Port Number")]
        public int? LocalPortNumber { get; set; }
        [Display(Name = "Remote Port ID")]
        public string RemotePortId { get; set; }
        [Display(Name = "Remote System Name")]
        public string RemoteSystemName { get; set; }
        [Display(Name = "Remote IP Address")]
        public string RemoteIpAddress { get; set; }
        /// <summary>
        /// LldpAnyInterfaceTypeNotAllowedCase skips a null interface type on either side and tests
        /// only types that have a value.
        /// </summary>
        [Display(Name = "Source Interface Type")]
        public int? SourceInterfaceType { get; set; }
        [Display(Name = "Target Interface Type")]
        public int? TargetInterfaceType { get; set; }
        /// <summary>
        /// LldpAllRemoteSysNamesAreNotValidCase reads this flag, and two of the three match routes
        /// in LldpAnyInterfaceTypeNotAllowedCase require it.
        /// </summary>
        [Display(Name = "Is Remote System Name Valid")]
        public bool IsRemoteSysNameValid { get; set; }
        [Display(Name = "Is Match Target Node By Remote IP Address")]
        public bool IsMatchTargetNodeByRemoteIpAddress { get; set; }
        [Display(Name = "Is Match Target Node By System Name")]
        public bool IsMatchTargetNodeBySysName { get; set; }
        [Display(Name = "Is Match Target Interface By Remote Port ID")]
        public bool IsMatchTargetInterfaceByRemotePortId { get; set; }
        [Display(Name = "Is Match Source Interface By Local Port")]
        public bool IsMatchSourceInterfaceByLocalPort { get; set; }
        /// <summary>
        /// In LldpAnyInterfaceTypeNotAllowedCase this flag and the next one count only together, as
        /// the alternative to IsMatchSourceInterfaceByLocalPort.
        /// </summary>
        [Display(Name = "Is Match Source Node Port Interface Map By Local Port")]
        public bool IsMatchSourceNodePortInterfaceMapByLocalPort { get; set; }
        [Display(Name = "Is Match Source Node Interface By Port Interface Map Index")]
        public bool IsMatchSourceNodeInterfaceByPortInterfaceMapIndex { get; set; }
        /// <summary>
        /// LldpAnyInterfaceTypeNotAllowedCase uses this flag together with the remote port flag
        /// below as one match route.
        /// </summary>
        [Display(Name = "Is Match Target Node IP Addresses By Remote IP Address")]
        public bool IsMatchTargetNodeIpAddressesByRemoteIpAddress { get; set; }
        [Display(Name = "Is Match Target Node IP Addresses By Remote Port")]
        public bool IsMatchTargetNodeIpAddressesByRemotePort { get; set; }
    }
}
