/*
 * Categories passed to ISWEventLogDAL.WriteEvent: undefined or licensing.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum SWEventLogCategory : int
    {
        Undefined = 0,
        Licensing = 1,
    }
}
