namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// Error numbers of the framework itself (SNMP errors are 31000 and up).
    /// </summary>
    public enum ErrorCodes : uint
    {
        /// <summary>An inventory failed otherwise than with an SNMP error.</summary>
        UnableToDetectSupportedPollers = 4001
    }
}
