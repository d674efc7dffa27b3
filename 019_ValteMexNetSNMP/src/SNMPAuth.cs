namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPAuth specifies the authentication protocol used when communicating with the agent via SNMPv3.
    /// </summary>
    public enum SNMPAuth : byte
    {
        /// <summary>
        /// No authentication.
        /// </summary>
        None = 0,

        NoAuth = None,

        /// <summary>
        /// Use the MD5 algorithm for authentication.
        /// </summary>
        MD5 = 1,

        /// <summary>
        /// Use the SHA1 algorithm for authentication.
        /// </summary>
        SHA1 = 2,

        SHA = SHA1,

        /// <summary>
        /// Use the SHA256 algorithm for authentication.
        /// </summary>
        SHA256 = 3,

        /// <summary>
        /// Use the SHA512 algorithm for authentication.
        /// </summary>
        SHA512 = 4
    }
}
