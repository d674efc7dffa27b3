namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPPriv specifies the privacy protocol used when communicating with the agent via SNMPv3.
    /// </summary>
    public enum SNMPPriv : byte
    {
        /// <summary>
        /// No privacy.
        /// </summary>
        None = 0,

        NoPriv = None,

        /// <summary>
        /// Use the DES encryption algorithm for privacy.
        /// </summary>
        DES = 1,

        DES56 = DES,

        /// <summary>
        /// Use the AES128 encryption algorithm for privacy.
        /// </summary>
        AES = 2,

        AES128 = AES,

        /// <summary>
        /// Use the AES192 encryption algorithm for privacy.
        /// </summary>
        AES192 = 3,

        /// <summary>
        /// Use the AES256 encryption algorithm for privacy.
        /// </summary>
        AES256 = 4,
    }
}
