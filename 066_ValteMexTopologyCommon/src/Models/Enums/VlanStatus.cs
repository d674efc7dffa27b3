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
        Suspended = 4,
        // The topology pollers' (081) states: the same meaning as above, or added.
        Active = Up,
        NotOperational = Down,
        Inactive = Down,
        Unsupported = 5,
        Disconnected = 6,
        Disabled = 7,
        // The NTM VLAN pollers' (174) states: the device reports the VLAN operational, or no state.
        Operational = Up,
        NotAvailable = Unknown
    }
}
