// Stands in for the COM SNMP library SNMPV7Lib (its interop assembly): SNMPv1/v2c Get, GetNext,
// GetBulk and Set over UDP with its own BER coding. SNMPv3 is not done by this stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SNMPV7Lib
{
    public interface OID
    {
        string OID { get; set; }
        short ValueType { get; set; }
        object Value { get; set; }
        string HexValue { get; set; }
    }

    public class OIDClass : OID
    {
        string OID.OID { get; set; }
        public short ValueType { get; set; }
        public object Value { get; set; }
        public string HexValue { get; set; }
    }

    public class OIDs
    {
        private readonly List<OID> items = new List<OID>();
        public int Count { get { return items.Count; } }
        public OID Item(int index) { return items[index]; }
        internal static OID New(string name, short type, object value)
        {
            OID oid = new OIDClass();
            oid.OID = name;
            oid.ValueType = type;
            oid.Value = value;
            return oid;
        }
        public void AddOID(OID oid) { items.Add(oid); }
        public void Add(string oid, string value, object valueType)
        {
            items.Add(New(oid, Convert.ToInt16(valueType), value));
        }
    }

    /// <summary>SNMPv3 settings; kept, not used by this stand-in.</summary>
    public class SessionHandle
    {
        public string Username { get; set; }
        public object SecurityFlag { get; set; }
        public object AuthType { get; set; }
        public string AuthKey { get; set; }
        public string AuthPassword { get; set; }
        public object PrivacyType { get; set; }
        public string PrivacyKey { get; set; }
        public string PrivacyPassword { get; set; }
        public string ContextName { get; set; }
    }

    public class SNMPRequest
    {
        public string IPAddress { get; set; }
        public int TargetPort { get; set; }
        public string Community { get; set; }
        public short SNMPVersion { get; set; }
        public short Retries { get; set; }
        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; }
        public int NonRepeaters { get; set; }
        public int MaxReps { get; set; }
        /// <summary>The PDU tag: 0xA0 Get, 0xA1 GetNext, 0xA3 Set, 0xA5 GetBulk.</summary>
        public object QueryType { get; set; }
        public bool Multithreaded { get; set; }
        public SessionHandle SessionHandle { get; } = new SessionHandle();
        public OIDs OIDs { get; } = new OIDs();
    }

    public class SNMPRequestClass : SNMPRequest { }

    public class SNMPResponse
    {
        public OIDs OIDs { get; } = new OIDs();
        /// <summary>0 for success, 31000 + SNMP error-status, 31040 for a timeout.</summary>
        public int ErrorNumber { get; set; }
        public string ErrorDescription { get; set; }
    }

    public interface ISNMP
    {
        string RegString { get; set; }
        SNMPResponse Response { get; }
        void Query(SNMPRequest request, bool async);
    }

    public class SNMPClass : ISNMP
    {
        private const int ErrorBase = 31000, ErrorTimeout = 0x7940;
        private static int requestId = Environment.TickCount & 0xFFFF;

        public string RegString { get; set; }
        public SNMPResponse Response { get; private set; } = new SNMPResponse();

        public void Query(SNMPRequest request, bool async)
        {
            var response = new SNMPResponse();
            Response = response;
            if (request.SNMPVersion != 1 && request.SNMPVersion != 2)
            {
                response.ErrorNumber = ErrorBase + 999;
                response.ErrorDescription = "SNMP version " + request.SNMPVersion + " is not supported";
                return;
            }
            int id = ++requestId;
            byte[] packet = Encode(request, id);
            using (var udp = new UdpClient(request.IPAddress.Contains(':') ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
            {
                udp.Client.ReceiveTimeout = Math.Max(1, request.Timeout);
                var target = new IPEndPoint(IPAddress.Parse(request.IPAddress), request.TargetPort);
                for (int attempt = 0; attempt <= request.Retries; attempt++)
                {
                    udp.Send(packet, packet.Length, target);
                    try
                    {
                        while (true)
                        {
                            var from = new IPEndPoint(IPAddress.Any, 0);
                            if (Decode(udp.Receive(ref from), id, response))
                                return;
                        }
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock)
                    {
                    }
                }
            }
            response.ErrorNumber = ErrorTimeout;
            response.ErrorDescription = "ERROR_TIMEOUT";
        }

        private static byte[] Encode(SNMPRequest request, int id)
        {
            int pduType = Convert.ToInt32(request.QueryType);
            var binds = new MemoryStream();
            for (int i = 0; i < request.OIDs.Count; i++)
            {
                OID oid = request.OIDs.Item(i);
                byte[] value = pduType == 0xA3 ? EncodeValue(oid) : Tlv(0x05, new byte[0]);
                byte[] bind = Tlv(0x30, Concat(Tlv(0x06, EncodeOid(oid.OID)), value));
                binds.Write(bind, 0, bind.Length);
            }
            bool bulk = pduType == 0xA5;
            byte[] pdu = Tlv((byte)pduType, Concat(Int(id), Int(bulk ? request.NonRepeaters : 0), Int(bulk ? request.MaxReps : 0), Tlv(0x30, binds.ToArray())));
            return Tlv(0x30, Concat(Int(request.SNMPVersion - 1), Tlv(0x04, Encoding.ASCII.GetBytes(request.Community ?? "")), pdu));
        }

        private static byte[] EncodeValue(OID oid)
        {
            string text = Convert.ToString(oid.Value) ?? "";
            switch (oid.ValueType)
            {
                case 0x02: return Int(long.Parse(text));
                case 0x06: return Tlv(0x06, EncodeOid(text));
                case 0x40: return Tlv(0x40, IPAddress.Parse(text).GetAddressBytes());
                case 0x41: case 0x42: case 0x43: case 0x46: case 0x47:
                    return Tlv((byte)oid.ValueType, Number(long.Parse(text), true));
                case 0x05: return Tlv(0x05, new byte[0]);
                default:
                    byte[] bytes = oid.HexValue != null
                        ? Enumerable.Range(0, oid.HexValue.Length / 2).Select(i => Convert.ToByte(oid.HexValue.Substring(i * 2, 2), 16)).ToArray()
                        : Encoding.UTF8.GetBytes(text);
                    return Tlv((byte)oid.ValueType, bytes);
            }
        }

        private static bool Decode(byte[] data, int id, SNMPResponse response)
        {
            int pos = 0;
            Enter(data, ref pos); // message sequence
            Read(data, ref pos, out _); // version
            Read(data, ref pos, out _); // community
            int pduEnd = Enter(data, ref pos);
            if (ToLong(Read(data, ref pos, out _), false) != id)
                return false;
            long status = ToLong(Read(data, ref pos, out _), false);
            long index = ToLong(Read(data, ref pos, out _), false);
            Enter(data, ref pos);
            while (pos < pduEnd)
            {
                Enter(data, ref pos);
                string name = DecodeOid(Read(data, ref pos, out _));
                byte type;
                byte[] value = Read(data, ref pos, out type);
                response.OIDs.AddOID(OIDs.New(name, type, DecodeValue(type, value)));
            }
            if (status != 0)
            {
                response.ErrorNumber = ErrorBase + (int)status;
                response.ErrorDescription = "SNMP error-status " + status + " at index " + index;
            }
            return true;
        }

        private static object DecodeValue(byte type, byte[] value)
        {
            switch (type)
            {
                case 0x02: return ToLong(value, false).ToString();
                case 0x06: return DecodeOid(value);
                case 0x40: return new IPAddress(value).ToString();
                case 0x41: case 0x42: case 0x43: case 0x46: case 0x47: return ToLong(value, true).ToString();
                case 0x04: case 0x44: return Encoding.UTF8.GetString(value);
                default: return string.Empty;
            }
        }

        // BER ---------------------------------------------------------------------------------

        private static int Enter(byte[] data, ref int pos)
        {
            pos++;
            int length = Length(data, ref pos);
            return pos + length;
        }

        private static byte[] Read(byte[] data, ref int pos, out byte type)
        {
            type = data[pos++];
            int length = Length(data, ref pos);
            byte[] value = new byte[length];
            Array.Copy(data, pos, value, 0, length);
            pos += length;
            return value;
        }

        private static int Length(byte[] data, ref int pos)
        {
            int first = data[pos++];
            if (first < 0x80)
                return first;
            int length = 0;
            for (int i = 0; i < (first & 0x7F); i++)
                length = (length << 8) | data[pos++];
            return length;
        }

        private static byte[] Tlv(byte type, byte[] value)
        {
            var header = new List<byte> { type };
            if (value.Length < 0x80)
                header.Add((byte)value.Length);
            else
            {
                byte[] len = BitConverter.GetBytes(value.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                header.Add((byte)(0x80 | len.Length));
                header.AddRange(len);
            }
            return Concat(header.ToArray(), value);
        }

        private static byte[] Int(long value)
        {
            return Tlv(0x02, Number(value, false));
        }

        private static byte[] Number(long value, bool unsigned)
        {
            var bytes = new List<byte>(BitConverter.GetBytes(value).Reverse());
            while (bytes.Count > 1 && ((bytes[0] == 0 && bytes[1] < 0x80) || (!unsigned && bytes[0] == 0xFF && bytes[1] >= 0x80)))
                bytes.RemoveAt(0);
            return bytes.ToArray();
        }

        private static long ToLong(byte[] value, bool unsigned)
        {
            long result = !unsigned && value.Length > 0 && value[0] >= 0x80 ? -1 : 0;
            foreach (byte b in value)
                result = (result << 8) | b;
            return result;
        }

        private static byte[] EncodeOid(string oid)
        {
            ulong[] parts = oid.Trim('.').Split('.').Select(ulong.Parse).ToArray();
            var bytes = new List<byte> { (byte)(parts[0] * 40 + (parts.Length > 1 ? parts[1] : 0)) };
            foreach (ulong part in parts.Skip(2))
            {
                var sub = new List<byte> { (byte)(part & 0x7F) };
                for (ulong rest = part >> 7; rest > 0; rest >>= 7)
                    sub.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                bytes.AddRange(sub);
            }
            return bytes.ToArray();
        }

        private static string DecodeOid(byte[] value)
        {
            if (value.Length == 0)
                return string.Empty;
            var parts = new List<ulong> { (ulong)(value[0] / 40), (ulong)(value[0] % 40) };
            ulong current = 0;
            for (int i = 1; i < value.Length; i++)
            {
                current = (current << 7) | (ulong)(value[i] & 0x7F);
                if ((value[i] & 0x80) == 0)
                {
                    parts.Add(current);
                    current = 0;
                }
            }
            return string.Join(".", parts);
        }

        private static byte[] Concat(params byte[][] arrays)
        {
            return arrays.SelectMany(a => a).ToArray();
        }
    }
}
