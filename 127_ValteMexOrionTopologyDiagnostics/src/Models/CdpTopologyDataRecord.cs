/*
 * Holds one row of CDP neighbor data for a node: the neighbor's IP address, device ID and port,
 * nullable source and target interface types, and boolean flags recording which lookups matched
 * the neighbor to a target node, a target interface, a source interface or a physical address. The
 * Display attributes give each property a readable name.
 */
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class CdpTopologyDataRecord
    {
        [Display(Name = "Node ID")]
        public int NodeId { get; set; }
        /// <summary>
        /// IfIndex is nullable, so a row may carry no interface index.
        /// </summary>
        [Display(Name = "IF Index")]
        public int? IfIndex { get; set; }
        [Display(Name = "IP Address")]
        public string IpAddress { get; set; }
        [Display(Name = "Device ID")]
        public string DeviceId { get; set; }
        [Display(Name = "Device Port")]
        public string DevicePort { get; set; }
        /// <summary>
        /// Both interface types are nullable and may be absent independently of each other.
        /// </summary>
        [Display(Name = "Source Interface Type")]
        public int? SourceInterfaceType { get; set; }
        [Display(Name = "Target Interface Type")]
        public int? TargetInterfaceType { get; set; }
        [Display(Name = "Is Match By Target Node IP Address")]
        public bool IsMatchByTargetNodeIpAddress { get; set; }
        [Display(Name = "Is Match Target Interface By Name")]
        public bool IsMatchTargetInterfaceByName { get; set; }
        [Display(Name = "Is Match Target Interface By Index")]
        public bool IsMatchTargetInterfaceByIndex { get; set; }
        [Display(Name = "Is Match Source Interface By Index")]
        public bool IsMatchSourceInterfaceByIndex { get; set; }
        [Display(Name = "Is Match Target IP Address")]
        public bool IsMatchTargetIpAddress { get; set; }
        [Display(Name = "Is Match Interface By Target IP Address Index")]
        public bool IsMatchInterfaceByTargetIpAddressIndex { get; set; }
        [Display(Name = "Is Match Device ID By Target Physical Address")]
        public bool IsMatchDeviceIdByTargetPhysicalAddress { get; set; }
    }
}
