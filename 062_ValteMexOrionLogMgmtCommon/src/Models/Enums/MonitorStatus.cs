/*
 * Node monitoring choices; Unmanaged takes the implicit value 3.
 */
namespace ValteMex.Orion.LogMgmt.Common.Models.Enums
{
    public enum MonitorStatus
    {
        DontMonitor = 0,
        Monitor = 1,
        Default = 2,
        Unmanaged
    }
}
