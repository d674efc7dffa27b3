namespace ValteMex.Orion.Core.Models.Enums
{
    /// <summary>
    /// How a job rations its WMI connections to a node (WmiGlobalSettings.ConnectionRationMode).
    /// </summary>
    public enum WmiConnectionRationMode
    {
        Conservative
    }
}
