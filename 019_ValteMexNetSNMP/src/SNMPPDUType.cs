using System;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Used to determine which type of PDU will be sent with SNMP Request.
    /// </summary>
    internal enum SNMPPDUType : byte
    {
        // Request PDU Types.
        Get                     = 0xA0,
        /// <summary>
        /// These byte values are the PDU tags written on the wire, so they must not be renumbered.
        /// </summary>
        GetNext                 = 0xA1,

        // Response PDU Type.
        Response                = 0xA2,

        // Request PDU Types.
        Set                     = 0xA3,
        /// <summary>
        /// 0xA4 and 0xA6 are not listed here, so PDUs with those tags have no member in this enum.
        /// </summary>
        GetBulk                 = 0xA5,

        // Trap PDU Type.
        Trap                    = 0xA7,
    }
}
