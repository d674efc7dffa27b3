/*
 * Lifecycle states of a scan; NotExists is zero and thus the default.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum ScanStatusEnum
    {
        NotExists = 0,
        NotStarted = 1,
        Running = 2,
        Success = 3,
        Canceled = 4,
        Failed = 5,
    }
}
