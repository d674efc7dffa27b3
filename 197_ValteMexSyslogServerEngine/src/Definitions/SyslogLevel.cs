namespace ValteMex.SyslogServer.Engine.Definitions
{
    /// <summary>
    /// Values 0 to 7 follow the syslog severity order. Lower means more severe; do not reorder.
    /// </summary>
    public enum SyslogLevel
    {
        // 0 Emergency, system is unusable
        Emerg,

        // 1 Alert, action must be taken immediately
        Alert,

        // 2 Critical, critical conditions
        Crit,

        // 3 Error, error conditions
        Error,

        // 4 Warning, warning conditions
        Warn,

        // 5 Notice, normal but significant condition
        Notice,

        // 6 Informational, informational messages
        Info,

        // 7 Debug, debug-level messages
        Debug
    }
}
