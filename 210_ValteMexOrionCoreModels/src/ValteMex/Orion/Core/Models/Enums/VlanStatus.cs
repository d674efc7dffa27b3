namespace ValteMex.Orion.Core.Models.Enums
{
    /// <summary>
    /// VLAN operational state; 0 means the state was not known (as 066's topology enum).
    /// </summary>
    public enum VlanStatus
    {
        Unknown = 0,
        Up = 1,
        Down = 2,
        MtuIssues = 3,
        Suspended = 4,
        // The VLAN pollers' states (174): the device reports the VLAN operational, or no state.
        Operational = 5,
        NotAvailable = 6
    }
}
