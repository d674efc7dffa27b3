namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPv3SecurityOption is used to specify the security level for a specified SNMP Request.
    /// </summary>
    public enum SNMPv3SecurityOption : byte
    {
        /// <summary>
        /// Specifies a security option of NoAuthNoPriv. Messages will be sent un-encrypted and with no authentication.
        /// </summary>
        noAuthNoPriv = 0x0,
        /// <summary>
        /// Values are the SNMPv3 message flag bits: 0x1 means authentication and 0x2 means privacy.
        /// Privacy without authentication (0x2) is not offered.
        /// </summary>
        authNoPriv = 0x1,

        /// <summary>
        /// Specifies a security option of AuthPriv. Messages will be sent encrypted and with authentication.
        /// </summary>
        authPriv = 0x3
    }
}
