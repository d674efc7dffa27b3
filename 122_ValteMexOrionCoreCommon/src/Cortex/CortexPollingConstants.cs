namespace ValteMex.Orion.Core.Common.Cortex;

/// <summary>
/// Setting keys that mark whether polling is enabled for these device families.
/// </summary>
public static class CortexPollingConstants
{
    /// <summary>
    /// The poller type for Palo Alto via Cortex.
    /// </summary>
    public const string PaloAltoPollingMark = "NetMan.Firewalls.PaloAlto.PollingEnabled";

    /// <summary>
    /// The poller type for Cisco ACI via REST.
    /// </summary>
    public const string CiscoAciPollingMark = "NetMan.Cisco.Aci.PollingEnabled";
}
