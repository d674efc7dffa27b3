namespace ValteMex.Common.Snmp
{
    using System.Collections.Generic;

    /// <summary>
    /// Value types of an SNMP variable; the numbers are the BER tags the library uses.
    /// </summary>
    public enum ValueType : short
    {
        OID_TYPE_INTEGER = 0x02,
        OctetString = 0x04,
        OID_TYPE_NULL = 0x05,
        OID_TYPE_OID = 0x06,
        OID_TYPE_IP = 0x40,
        OID_TYPE_COUNTER32 = 0x41,
        OID_TYPE_GAUGE32 = 0x42,
        OID_TYPE_TIMETICKS = 0x43,
        OID_TYPE_OPAQUE = 0x44,
        OID_TYPE_COUNTER64 = 0x46,
    }

    /// <summary>
    /// The query kinds; the numbers are the PDU tags the library uses.
    /// </summary>
    public enum RequestType
    {
        Get = 0xA0,
        GetNext = 0xA1,
        Set = 0xA3,
        GetBulk = 0xA5,
    }

    public enum SecurityType
    {
        noAuthNoPriv = 0,
        authNoPriv = 1,
        authPriv = 3,
    }

    public enum AuthType
    {
        Auth_None = 0,
        Auth_MD5 = 1,
        Auth_SHA = 2,
    }

    public enum PrivacyType
    {
        Priv_None = 0,
        Priv_DES = 1,
        Priv_AES = 2,
    }

    public class Request
    {
        public Request(RequestType requestType)
        {
            RequestType = requestType;
        }

        public RequestType RequestType { get; set; }

        public List<Instance> OIDs { get; } = new List<Instance>();
    }

    public class Response
    {
        public List<Instance> OIDs { get; } = new List<Instance>();
    }
}
