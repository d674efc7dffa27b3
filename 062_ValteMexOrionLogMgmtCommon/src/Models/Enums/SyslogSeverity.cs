/*
 * Syslog severity levels 0 to 7 in syslog numbering, where lower values are more severe.
 */
namespace ValteMex.Orion.LogMgmt.Common.Models.Enums
{
    public enum SyslogSeverity
    {
        Emergency = 0,
        Alert = 1,
        Critical = 2,
        Error = 3,
        Warning = 4,
        Notice = 5,
        Informational = 6,
        Debug = 7
    }
}
