namespace ValteMex.Topology.Common.Models.Enums
{
    /// <summary>
    /// VLAN operational state; 0 means the state was not known.
    /// </summary>
    public enum VlanStatus
    {
        Unknown = 0,
        Up = 1,
        Down = 2,
        MtuIssues = 3,
        Suspended = 4
    }
}
