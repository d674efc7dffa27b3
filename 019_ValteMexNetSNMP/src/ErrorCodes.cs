namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Error numbers set on a request by the manager; an error-status reported by the agent is
    /// 31000 + status.
    /// </summary>
    public enum ErrorCodes : uint
    {
        NoError = 0,
        SnmpErrorTimeout = 31040,
        WrongArgument = 31206,
        InternalQueryCanceled = 31221,
        WalkWithoutCallback = 31222,
        InternalQueryError = 31224,
        FipsRestrictedV3MD5Algorithm = 31225,
    }
}
