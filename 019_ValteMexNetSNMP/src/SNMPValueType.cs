/*
 * Maps each one-byte BER tag that types an SNMP value to a name, with several aliases per tag, so
 * Enum.ToString on a value may return any of its aliases.
 */
namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// The authoratative list of SNMP Value types as per the specification.
    /// </summary>
    public enum SNMPValueType : byte
    {
        /// <summary>
        /// Both names share 0x02, so a decoded 0x02 cannot be told apart through this enum.
        /// </summary>
        OID_TYPE_BOOLEAN            = 0x02,
        OID_TYPE_INTEGER            = 0x02,
        OID_TYPE_BITSTRING          = 0x03,
        OID_TYPE_STRING             = 0x04,
        OID_TYPE_NULL               = 0x05,
        OID_TYPE_OID                = 0x06,
        OID_TYPE_IP					= 0x40,
        OID_TYPE_COUNTER32          = 0x41,
        OID_TYPE_GAUGE32            = 0x42,
        OID_TYPE_TIMETICKS          = 0x43,
        OID_TYPE_OPAQUE				= 0x44,
        OID_TYPE_COUNTER64          = 0x46,
        OID_TYPE_UNSIGNED32         = 0x47,
        /// <summary>
        /// These context-class tags 0x80 to 0x82 take the place of a value when the agent reports
        /// an exception for that object.
        /// </summary>
        OID_TYPE_NOSUCHOBJECT		= 0x80,
        OID_TYPE_NOSUCHINSTANCE		= 0x81,
        OID_TYPE_ENDOFMIBVIEW		= 0x82,

        // Other names the code uses for the same BER tags.
        Int = 0x02, Integer = 0x02, SNMPInt = 0x02, SNMPInteger = 0x02, ASN_INTEGER = 0x02,
        Octet = 0x04, OctetString = 0x04, SNMPOctetString = 0x04, STRING = 0x04, ASN_OCTETSTRING = 0x04,
        Null = 0x05, SNMPNull = 0x05,
        Oid = 0x06, OID = 0x06, ObjectIdentifier = 0x06,
        Constructed = 0x20,
        Sequence = 0x30, SNMPSequence = 0x30,
    };
}
