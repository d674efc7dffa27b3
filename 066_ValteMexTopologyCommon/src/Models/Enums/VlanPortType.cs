namespace ValteMex.Topology.Common.Models.Enums
{
    /// <summary>
    /// Port role in VLANs; stored as a byte in NodePortInterfaceMap.
    /// </summary>
    public enum VlanPortType
    {
        Unknown = 0,
        Access = 1,
        Trunk = 2,
        // The topology pollers (081) name a port by how it carries the VLAN's frames.
        Tagged = Trunk,
        Untagged = Access,
        // The NTM port pollers (174): the device does not tell.
        Unsupported = 3
    }
}
