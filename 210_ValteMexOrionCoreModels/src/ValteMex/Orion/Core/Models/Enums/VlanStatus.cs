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
        Suspended = 4
    }
}
