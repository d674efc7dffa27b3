/*
 * Categories passed to IOrionEventsDAL.WriteEvent: undefined or licensing.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum OrionEventCategory : int
    {
        Undefined = 0x00000000,
        Licensing = 0x00000001
    }
}
