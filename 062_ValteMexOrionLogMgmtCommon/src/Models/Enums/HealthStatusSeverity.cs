/*
 * Health status levels; the values Warning 0, Error 1 and Ok 2 do not rise with severity.
 */
using ValteMex.Logging;

namespace ValteMex.Orion.LogMgmt.Common.Models.Enums
{
    public enum HealthStatusSeverity
    {
        Warning = 0,
        Error = 1,
        Ok = 2
    }
}
