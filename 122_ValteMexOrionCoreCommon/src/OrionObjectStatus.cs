/*
 * Status codes for monitored objects, each pinned to an explicit number; the list skips 13, so
 * Critical is 14.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum OrionObjectStatus
    {
        Unknown = 0,    
        Up = 1,       
        Down = 2,
        Warning = 3,
        Shutdown = 4,
        Testing = 5,
        Dormant = 6,    
        NotPresent = 7,
        LowerLayerDown = 8,
        Unmanaged = 9,
        Unplugged = 10,
        External = 11,
        Unreachable = 12,
        Critical = 14
    }
}
