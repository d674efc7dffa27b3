/*
 * Names BER tag bytes together with the class and form bits they are built from.
 */
namespace ValteMex.Net.SNMP
{
    public enum SNMPValueTypeASN : byte
    {

        ASN_UNIVERSAL = 0x00,
        /// <summary>
        /// The class sits in the top two bits, so ASN_COUNTER32 0x41 is application class 0x40 plus
        /// tag number 1.
        /// </summary>
        ASN_APPLICATION = 0x40,
        ASN_CONTEXT = 0x80,
        ASN_PRIVATE = 0xC0,
        ASN_PRIMITIVE = 0x00,
        ASN_CONSTRUCTOR = 0x20,
        ASN_INTEGER = 0x02,
        ASN_BITS = 0x03,
        ASN_OCTETSTRING = 0x04,
        ASN_NULL = 0x05,
        ASN_OBJECTIDENTIFIER = 0x06,
        ASN_INTEGER32 = 0x02,
        /// <summary>
        /// 0x30 is the constructor bit 0x20 plus universal tag number 16.
        /// </summary>
        ASN_SEQUENCE = 0x30,
        ASN_SEQUENCEOF = 0x30,
        ASN_IPADDRESS = 0x40,
        ASN_COUNTER32 = 0x41,
        ASN_GAUGE32 = 0x42,
        ASN_TIMETICKS = 0x43,
        ASN_OPAQUE = 0x44,
        ASN_COUNTER64 = 0x46,
        ASN_UINTEGER32 = 0x47,
        ASN_UNSIGNED32 = 0x47,
        SNMP_EXCEPTION_NOSUCHOBJECT = 0x80,
        SNMP_EXCEPTION_NOSUCHINSTANCE = 0x81,
        SNMP_EXCEPTION_ENDOFMIBVIEW = 0x82,
    }
}
