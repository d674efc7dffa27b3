/*
 * Holds one SNMP value as an ASN.1 BER tag-length-value triple and converts it both ways. Callers
 * set text, a number or hex plus a type, then EncodeTLV fills the data buffer, then the length
 * buffer, then TLVOutputLen, and sets Encoded. The encoded bytes are then written out by
 * GetEncodedData, AppendEncodedData or PrefixEncodedData. SetContentsFromBuffer goes the other
 * way: it reads one triple from a packet and has DecodeData rebuild the text, hex and number
 * forms. Every setter clears Encoded so stale bytes are not reused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Net.SNMP
{
    // This class works with Type-Length-Value coding, but internally it just keeps track of the
    // type, an encoded version of the length, an encodedversion of the data, the original string
    // value, and the hex value.
    internal class TLV
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Holds the BER length bytes; EncodeLen replaces it each time the value is encoded.
        /// </summary>
        private ByteBuffer _lenBuffer = null;
        /// <summary>
        /// Holds the content bytes, with no tag and no length; created lazily through DataBuffer.
        /// </summary>
        private ByteBuffer _dataBuffer = null;
        private SNMPValueType _type = SNMPValueType.OID_TYPE_NULL;
        private string _stringValue = "";
        private string _hexValue = "";
        /// <summary>
        /// Content length read from the most recent header parsed by SetContentsFromBuffer.
        /// </summary>
        private int _lengthValue = 0;
        private decimal _numberValue = 0;
        /// <summary>
        /// Decides whether _numberValue or the string and hex fields are the source of truth when
        /// encoding.
        /// </summary>
        private bool _isNumberValue = false;
        /// <summary>
        /// Static, so it is shared by every instance; InitEncoding sets it from the first settings
        /// object seen, and later settings are ignored.
        /// </summary>
        internal static Encoding _octetStringEncoding;

        /// <summary>
        /// Returns the numeric value when one is held; otherwise it parses the text and falls back
        /// to defaultValue, so "abc" gives defaultValue and "42" gives 42.
        /// </summary>
        internal decimal GetNumberOrStringValue(decimal defaultValue)
        {
            if (!_isNumberValue)
            {
                decimal tmpNumber;
                if (decimal.TryParse(_stringValue, out tmpNumber))
                    return tmpNumber;
                else
                    return defaultValue;
            }
            return _numberValue;
        }

        public decimal NumberValue
        {
            get { return _numberValue; }
            // Switches the value to numeric mode and forces a re-encode on the next EncodeTLV.
            set { _isNumberValue = true; Encoded = false; _numberValue = value; }
        }

        public bool Encoded { get; private set; }
        public int TLVOutputLen { get; private set; }

        public SNMPValueType Type
        {
            get { return _type; }
            set { _type = value; Encoded = false; }
        }

        public ByteBuffer LenBuffer
        {
            get
            {
                if (_lenBuffer == null)
                    _lenBuffer = new ByteBuffer();
                return _lenBuffer;
            }
        }

        public string StringValue
        {
            get
            {
                // For numeric values, formats the number on first read and caches it in
                // _stringValue; NULL values stay empty.
                if (_isNumberValue && _stringValue.Length == 0 && Type != SNMPValueType.OID_TYPE_NULL)
                    _stringValue = _numberValue.ToString();
                return _stringValue;
            }
            set { _stringValue = value; _isNumberValue = false; Encoded = false; }
        }

        public ByteBuffer DataBuffer
        {
            get
            {
                if (_dataBuffer == null)
                    _dataBuffer = new ByteBuffer();
                return _dataBuffer;
            }
        }

        public string HexValue { get { return _hexValue; } set { _hexValue = value; Encoded = false; } }

        public TLV()
            : this(SNMPEncodingSettings.Instance)
        {
        }

        public TLV(ISNMPEncodingSettings snmpEncodingSettings)
        {
            _type = SNMPValueType.OID_TYPE_NULL;
            InitEncoding(snmpEncodingSettings);
        }

        public TLV(TLV tlv)
            : this(tlv, SNMPEncodingSettings.Instance)
        {
        }

        /// <summary>
        /// Copies every field and copies the buffers' contents into this instance's own lazily
        /// created buffers, so the two TLVs do not share ByteBuffer objects.
        /// </summary>
        public TLV(TLV tlv, ISNMPEncodingSettings snmpEncodingSettings)
        {
            Encoded = tlv.Encoded;
            TLVOutputLen = tlv.TLVOutputLen;
            _type = tlv._type;
            _stringValue = tlv._stringValue;
            _hexValue = tlv._hexValue;
            _numberValue = tlv._numberValue;
            _isNumberValue = tlv._isNumberValue;
            if (tlv._lenBuffer != null)
                LenBuffer.CopyIntoBuffer(tlv._lenBuffer);
            if (tlv._dataBuffer != null)
                DataBuffer.CopyIntoBuffer(tlv._dataBuffer);
            InitEncoding(snmpEncodingSettings);
        }

        public TLV(string value, SNMPValueType type)
            : this(value, type, SNMPEncodingSettings.Instance)
        {
        }

        public TLV(string value, SNMPValueType type, ISNMPEncodingSettings snmpEncodingSettings)
        {
            Encoded = false;
            _stringValue = value;
            _type = type;
            InitEncoding(snmpEncodingSettings);
        }

        private void InitEncoding(ISNMPEncodingSettings snmpEncodingSettings)
        {
            if (_octetStringEncoding == null)
                _octetStringEncoding = snmpEncodingSettings.OctetStringEncoding;
        }

        /// <summary>
        /// The old length buffer is emptied and then replaced by a new one built from
        /// SNMPUtility.EncodeLen.
        /// </summary>
        private void EncodeLen(int lenToEncode, bool definite)
        {
            LenBuffer.KillBuffer();
            byte[] b = SNMPUtility.EncodeLen(lenToEncode, definite);
            _lenBuffer = new ByteBuffer(b);
        }

        /// <summary>
        /// Rebuilds the text, hex and number forms from the raw content bytes, based on _type;
        /// types not handled below are only logged and keep empty text.
        /// </summary>
        public void DecodeData()
        {
            _stringValue = "";
            _hexValue = "";

            if (_dataBuffer == null) return;

            if (_type == SNMPValueType.OID_TYPE_OID)
            {
                long tmpVal = 0;
                byte[] buffer = _dataBuffer.GetBuffer();
                int bufferLen = _dataBuffer.GetDataSize();
                int j = 0;
                StringBuilder o = new StringBuilder();
                for (; j < bufferLen; j++)
                {
                    // Every byte after the first begins a base-128 sub-identifier: each byte with
                    // the high bit set gives 7 bits and continues the value. For example, 0x81
                    // 0x00 gives (1 << 7) | 0 = 128.
                    if (j > 0)
                    { // Sub-identifier
                        tmpVal = 0;
                        while ((j < bufferLen) && ((buffer[j] & 0x80) != 0))
                        {
                            tmpVal |= (byte)(buffer[j] & 0x7F);
                            tmpVal <<= 7;
                            j++;
                        }
                        // A trailing byte that still has its continuation bit set ends the loop,
                        // and that partial sub-identifier is dropped.
                        if (j >= bufferLen)
                            break;
                        tmpVal |= (byte)(buffer[j] & 0x7F);
                        o.Append(".").Append(tmpVal);
                    }
                    else
                    {
                        // The first byte packs the first two arcs as 40*X+Y, so 43 gives "1.3", 5
                        // gives "0.5" and 90 gives "2.10".
                        byte tmpB = buffer[0];
                        if (tmpB == 43)
                        {
                            o.Append("1.3");
                        }
                        else if (tmpB < 40)
                        {
                            o.Append("0.").Append(tmpB);
                        }
                        else
                        {
                            if (tmpB < 80)
                                o.Append("1.").Append(tmpB - 40);
                            else
                                o.Append("2.").Append(tmpB - 80);
                        }
                    }
                }
                _stringValue = o.ToString();
                _isNumberValue = false;
            }
            else if (_type == SNMPValueType.OID_TYPE_BOOLEAN)
            {
                // Reads big-endian two's complement: if the top bit of the first byte is set, the
                // value is seeded with all ones so the shifts keep the sign. For example, 0xFF
                // gives -1 and 0x80 gives -128, while 0x00 0x80 gives 128.
                int tmpVal = 0;
                int tmpDataLen = _dataBuffer.DataSize;

                _dataBuffer.CurrentPos = 0;
                if (tmpDataLen <= 4)
                {
                    tmpVal = 0;
                    if ((_dataBuffer[0] & 0x80) != 0)
                        tmpVal = unchecked((int)0xFFFFFFFF);

                    while (tmpDataLen-- > 0)
                    {
                        tmpVal = tmpVal << 8 | _dataBuffer[_dataBuffer.CurrentPos++];
                    }
                    _stringValue = "";
                    _isNumberValue = true;
                    _numberValue = tmpVal;
                    _hexValue = tmpVal.ToString("x2");
                }
                else { // handle as 64bit
                    long tmpValue = 0; // 64bit signed
                    if ((_dataBuffer[0] & 0x80) != 0)
                        tmpValue = unchecked((long)0xFFFFFFFFFFFFFFFF);

                    while (tmpDataLen-- > 0)
                    {
                        tmpValue = tmpValue << 8 | _dataBuffer[_dataBuffer.CurrentPos++];
                    }
                    _stringValue = "";
                    _isNumberValue = true;
                    _numberValue = tmpValue;
                    _hexValue = tmpValue.ToString("x2");
                }
            }
            else if (_type == SNMPValueType.OID_TYPE_BITSTRING ||
                _type == SNMPValueType.OID_TYPE_STRING ||
                _type == SNMPValueType.OID_TYPE_OPAQUE)
            {
                // Text is cut at the first NUL character. If that leaves nothing, for example when
                // the data starts with 0x00, the hex form stands in as the text.
                _stringValue = _octetStringEncoding.GetString(_dataBuffer.Buffer, 0, _dataBuffer.DataSize);
                int strEnd = _stringValue.IndexOf('\0');
                if (strEnd > -1)
                    _stringValue = _stringValue.Remove(strEnd);
                _hexValue = SNMPUtility.ByteBufferToHexString(_dataBuffer);
                if (_stringValue.Length == 0 && _hexValue.Length > 0)
                    _stringValue = _hexValue;
                _numberValue = 0;
                _isNumberValue = false;
            }
            else if (_type == SNMPValueType.OID_TYPE_NULL)
            {
                _stringValue = "";
                _hexValue = "";
                _numberValue = 0;
            }
            else if (_type == SNMPValueType.OID_TYPE_IP)
            {
                // it has to be 4 long, but some agents add padding to their return incorrectly - so make sure we have only 4 or 16 at the most.
                if (_dataBuffer.Buffer.Length > 4 && _dataBuffer.Buffer.Length < 16)
                    _dataBuffer.TrimData(4, true);
                else if (_dataBuffer.Buffer.Length > 16)
                    _dataBuffer.TrimData(16, true);

                // but it might be an IP v6 address
                byte[] tmpByteArray = _dataBuffer.NewByteArray();
                IPAddress ip = new IPAddress(tmpByteArray);
                _stringValue = ip.ToString();
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    _hexValue = string.Format("{0:x}.{1:x}.{2:x}.{3:x}", tmpByteArray[0], tmpByteArray[1], tmpByteArray[2], tmpByteArray[3]);
                else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    _hexValue = SNMPUtility.ByteBufferToHexString(_dataBuffer);
            }
            else if (_type == SNMPValueType.OID_TYPE_COUNTER32 ||
                _type == SNMPValueType.OID_TYPE_UNSIGNED32 ||
                _type == SNMPValueType.OID_TYPE_GAUGE32 ||
                _type == SNMPValueType.OID_TYPE_TIMETICKS)
            {
                // Unsigned big-endian accumulation into a uint. A fifth byte pushes the first one
                // out, so 00 FF FF FF FF gives 4294967295.
                byte[] tmpByteArray = _dataBuffer.Buffer;
                int tmpDataLen = _dataBuffer.DataSize;
                int tmpBufLen = 0;
                uint tmpValue = 0;

                while (tmpDataLen-- > 0)
                {
                    tmpValue = tmpValue << 8 | tmpByteArray[tmpBufLen++];
                }
                _stringValue = "";
                _isNumberValue = true;
                _numberValue = tmpValue;
            }
            else if (_type == SNMPValueType.OID_TYPE_COUNTER64)
            {
                // Same as the 32-bit case but in a ulong, so up to eight significant bytes are
                // kept.
                byte[] tmpByteArray = _dataBuffer.Buffer;
                int tmpDataLen = _dataBuffer.DataSize;
                int tmpBufLen = 0;
                ulong tmpValue = 0;

                while (tmpDataLen-- > 0)
                {
                    tmpValue = tmpValue << 8 | tmpByteArray[tmpBufLen++];
                }
                _stringValue = "";
                _isNumberValue = true;
                _numberValue = tmpValue;
            }
            else
            {
                if (SNMPLog.IsLogEnabled("Debug"))
                    SNMPLog.LogMessage("Debug", string.Format("TLV::DecodeData received a type it does not know how to decode: ({0})", _type));
            }
        }

        /// <summary>
        /// Keeps only the low byte of each char, so characters above 0xFF lose their high bits.
        /// </summary>
        private byte[] StringToByteArray(string str)
        {
            if (string.IsNullOrEmpty(str))
                return new byte[] { };

            var byteArray = new byte[str.Length];
            var index = 0;
            foreach (var c in str.ToCharArray())
                byteArray[index++] = (byte)c;

            return byteArray;
        }

        /// <summary>
        /// Writes the content bytes from the value for _type. If no branch writes anything, for
        /// example on empty text or an address that will not parse, the content is zero bytes long.
        /// </summary>
        private void EncodeData()
        {
            DataBuffer.KillBuffer();
            if (_stringValue == null && _hexValue == null)
                return;

            if (_type == SNMPValueType.OID_TYPE_OID)
            {
                int subOid = 0;
                int byteOutputCnt = 0;
                long tmpVal = 0;

                long tmpO1 = 0;
                foreach (Char c in _stringValue)
                {
                    if (c == '.')
                    {
                        if (subOid != 0)
                        {
                            if (byteOutputCnt == 0)
                                tmpO1 = tmpVal;
                            else
                            {
                                if (byteOutputCnt == 1)
                                    tmpVal = 40 * tmpO1 + tmpVal;
                                SNMPUtility.EncodeOIDSubToBytes(tmpVal, ref _dataBuffer);
                            }
                            byteOutputCnt++;
                        }
                        subOid = 0;
                        tmpVal = 0;
                    }
                    else
                    {
                        tmpVal = tmpVal * 10 + (c - '0');
                        subOid++;
                    }
                }

                // Flushes the last arc, which has no trailing dot. A single-arc OID such as "1"
                // only sets tmpO1, so it writes no bytes.
                if (subOid != 0)
                {
                    if (byteOutputCnt == 0)
                        tmpO1 = tmpVal;
                    else
                    {
                        if (byteOutputCnt == 1)
                            tmpVal = 40 * tmpO1 + tmpVal;
                        SNMPUtility.EncodeOIDSubToBytes(tmpVal, ref _dataBuffer);
                    }
                }
            }
            else if (_type == SNMPValueType.OID_TYPE_BOOLEAN)
            {
                int tmpValue = 0;
                _dataBuffer.VerifyBufferSize(4, true);

                // The source is the number if one is set, otherwise decimal text, otherwise hex
                // text. A failed parse leaves tmpValue at 0.
                if (!_isNumberValue)
                {
                    if (_stringValue.Length > 0)
                    {
                        int.TryParse(_stringValue, out tmpValue);
                    }
                    else if (HexValue.Length > 0)
                    {
                        int.TryParse(HexValue, NumberStyles.AllowHexSpecifier, null, out tmpValue);
                    }
                }
                else
                {
                    tmpValue = (int)_numberValue;
                }

                if (tmpValue != 0)
                {
                    // Shrinks to the minimal two's complement length: while the top 9 bits are all
                    // 0 or all 1, the top byte is redundant and is shifted off. For example, 127
                    // gives 0x7F, 128 gives 0x00 0x80 and -1 gives 0xFF.
                    int tmpSize = 4;
                    int testMask = unchecked((int)0xFF800000); // drop the bytes that are just an extension of the sign bit

                    while (((testMask & tmpValue) == 0 || (testMask & tmpValue) == testMask) && tmpSize > 1)
                    { // this loop was added to ensure that positive numbers are only 5 bytes if needed.
                        tmpSize--;
                        tmpValue = unchecked(tmpValue << 8);
                    }

                    testMask = unchecked((int)0xFF000000);

                    // Emits the remaining bytes from the top down, taking the high byte each time
                    // and then shifting it away.
                    while (tmpSize-- > 0)
                    { // this loop was added to ensure that positive numbers are only 5 bytes if needed.
                        _dataBuffer.AppendToBuffer(unchecked((byte)((tmpValue & testMask) >> 24)));
                        tmpValue = unchecked(tmpValue << 8);
                    }
                }
                else
                    _dataBuffer.CopyIntoBuffer(unchecked(0));
            }
            else if (_type == SNMPValueType.OID_TYPE_BITSTRING ||
                _type == SNMPValueType.OID_TYPE_STRING ||
                _type == SNMPValueType.OID_TYPE_OPAQUE)
            {
                if (!_isNumberValue)
                {
                    if (_stringValue.Length > 0)
                    {
                        // STRING uses the configured octet-string encoding, while BITSTRING and
                        // OPAQUE take one byte per char through StringToByteArray.
                        byte[] tmpByteArray = (_type != SNMPValueType.OID_TYPE_STRING) ? StringToByteArray(_stringValue) : _octetStringEncoding.GetBytes(_stringValue);
                        _dataBuffer.CopyIntoBuffer(tmpByteArray);
                        return;
                    }
                    else if (_hexValue.Length > 0)
                    {
                        ByteBuffer tmpByteBuffer = SNMPUtility.HexStringToByteBuffer(_hexValue);
                        _dataBuffer.CopyIntoBuffer(tmpByteBuffer.GetBuffer());
                        return;
                    }
                }
                else
                {
                    // A numeric value is stored as its ASCII decimal text, so 42 becomes the bytes
                    // "42".
                    string tmpString = _numberValue.ToString();
                    ASCIIEncoding tmpEncoder = new ASCIIEncoding();
                    byte[] tmpByteArray = tmpEncoder.GetBytes(tmpString);
                    _dataBuffer.CopyIntoBuffer(tmpByteArray);
                }
            }
            else if (_type == SNMPValueType.OID_TYPE_NULL)
                _dataBuffer.DataSize = 0;
            else if (_type == SNMPValueType.OID_TYPE_IP)
            {
                IPAddress ipAddr;
                // Text that does not parse as an IPv4 or IPv6 address leaves the content empty.
                if (_stringValue.Length > 0 && IPAddress.TryParse(_stringValue, out ipAddr))
                    _dataBuffer.CopyIntoBuffer(ipAddr.GetAddressBytes());
            }
            else if (_type == SNMPValueType.OID_TYPE_COUNTER32 ||
                _type == SNMPValueType.OID_TYPE_UNSIGNED32 ||
                _type == SNMPValueType.OID_TYPE_GAUGE32 ||
                _type == SNMPValueType.OID_TYPE_TIMETICKS)
            {
                uint tmpValue;
                if (!_isNumberValue)
                {
                    uint.TryParse(_stringValue, out tmpValue);
                }
                else
                {
                    tmpValue = (uint)_numberValue;
                }
                // Reversing the BitConverter output gives big-endian order on little-endian hosts.
                // The loop then skips up to three leading zero bytes, so 300 (00 00 01 2C) is
                // written as 01 2C, and 0 still leaves one byte.
                byte[] tmpByteArray = BitConverter.GetBytes(tmpValue);
                Array.Reverse(tmpByteArray);
                int i = 0;
                for (i = 0; i < 3; i++)
                {
                    if (tmpByteArray[i] != 0) break;
                }
                _dataBuffer.AppendToBuffer(tmpByteArray, i);
            }
            else if (_type == SNMPValueType.OID_TYPE_COUNTER64)
            {
                ulong tmpValue;
                if (!_isNumberValue)
                {
                    ulong.TryParse(_stringValue, out tmpValue);
                }
                else
                {
                    tmpValue = (ulong)_numberValue;
                }
                // Same scheme with eight bytes, skipping up to seven leading zero bytes.
                byte[] tmpByteArray = BitConverter.GetBytes(tmpValue);
                Array.Reverse(tmpByteArray);
                int i = 0;
                for (i = 0; i < 7; i++)
                {
                    if (tmpByteArray[i] != 0) break;
                }
                _dataBuffer.AppendToBuffer(tmpByteArray, i);
            }
            else
            {
                if (SNMPLog.IsLogEnabled("Debug"))
                    SNMPLog.LogMessage("Debug", string.Format("TLV::EncodeData() found a unknown DataType: {0}", _type));
            }
        }

        /// <summary>
        /// Total size is 1 tag byte plus the length bytes plus the content bytes. For example, 2
        /// content bytes with a one-byte length give 4.
        /// </summary>
        public int CalcTLVLen()
        {
            TLVOutputLen = 1 + LenBuffer.GetDataSize() + DataBuffer.GetDataSize();
            return TLVOutputLen;
        }

        /// <summary>
        /// The data must be encoded first because the length bytes depend on its size, and
        /// TLVOutputLen needs both.
        /// </summary>
        public int EncodeTLV()
        {
            EncodeData();
            EncodeLen(_dataBuffer.GetDataSize(), true);
            CalcTLVLen();
            Encoded = true;
            return TLVOutputLen;
        }

        public void SetValueAndType(string value, SNMPValueType valueType)
        {
            _stringValue = value;
            _type = valueType;
            _isNumberValue = false;
            Encoded = false;
        }

        public void SetValueAndType(long value, SNMPValueType valueType)
        {
            _numberValue = value;
            _type = valueType;
            _isNumberValue = true;
            Encoded = false;
        }

        /// <summary>
        /// Reads the tag byte, then the BER length, which moves CurrentPos past the length bytes.
        /// It then copies that many content bytes, advances past them and decodes. It returns the
        /// bytes consumed, or 0 when the packet is shorter than the stated length.
        /// </summary>
        public int SetContentsFromBuffer(ref ByteBuffer buffer)
        {
            int lenLen = 0;
            _type = 0;
            TLVOutputLen = 0;
            _stringValue = "";
            _hexValue = "";

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            int startPos = buffer.CurrentPos;
            // Locks on the buffer object, so other code locking the same buffer cannot move
            // CurrentPos during the read.
            lock (buffer)
            {
                _type = (SNMPValueType)buffer[buffer.CurrentPos++];
                _lengthValue = SNMPUtility.DecodeLen(buffer.GetBuffer(), ref buffer.CurrentPos, ref lenLen);

                if (buffer.DataSize < buffer.CurrentPos + _lengthValue)
                {
                    if (SNMPLog.IsLogEnabled("Error"))
                        SNMPLog.LogMessage("Error", "TLV::SetContentsFromBuffer() length check failed! bad packet.");
                    return 0;
                }

                DataBuffer.CopyIntoBuffer(buffer.GetBuffer(), buffer.CurrentPos, _lengthValue);
                buffer.CurrentPos += _lengthValue;
                TLVOutputLen = buffer.CurrentPos - startPos;
                Encoded = true;
                DecodeData();
            }
            return TLVOutputLen;
        }

        /// <summary>
        /// Builds a new buffer of tag, length bytes and data, and requires a prior encode or parse.
        /// </summary>
        public ByteBuffer GetEncodedData()
        {
            if (!Encoded)
            {
                throw new InvalidOperationException("GetEncodedData() is being called when the object has not been encoded.");
            }
            ByteBuffer buffer = new ByteBuffer(DataBuffer.DataSize + LenBuffer.DataSize + 1);
            buffer.CopyIntoBuffer((byte)_type);
            buffer.AppendToBuffer(_lenBuffer);
            buffer.AppendToBuffer(_dataBuffer);
            return buffer;
        }

        /// <summary>
        /// Appends tag, length and data to the caller's buffer after making room for them, and does
        /// not check Encoded.
        /// </summary>
        public void AppendEncodedData(ref ByteBuffer bufIn)
        {
            int newSize = DataBuffer.DataSize + LenBuffer.DataSize + 1;
            bufIn.VerifyBufferSize(newSize);
            bufIn.AppendToBuffer((byte)_type);
            bufIn.AppendToBuffer(_lenBuffer);
            bufIn.AppendToBuffer(_dataBuffer);
        }

        /// <summary>
        /// Builds the triple in a temporary buffer and puts it in front of the caller's buffer's
        /// contents. This lets outer headers be added after the inner content is done. Returns the
        /// bytes added.
        /// </summary>
        public int PrefixEncodedData(ref ByteBuffer buffer)
        {
            int tmpSize = DataBuffer.DataSize + LenBuffer.DataSize + 1;
            ByteBuffer tmpBuf = new ByteBuffer(tmpSize);
            AppendEncodedData(ref tmpBuf);
            buffer.PrefixToBuffer(tmpBuf);
            return tmpSize;
        }

        /// <summary>
        /// Wraps ready-made content, such as nested encoded items, under the given tag without
        /// calling EncodeData. An empty buffer changes nothing and returns the previous
        /// TLVOutputLen.
        /// </summary>
        internal int SetDataBufferAndEncode(ByteBuffer buf, SNMPValueTypeASN valueType)
        {
            if (buf == null)
            {
                throw new ArgumentNullException();
            }
            if (buf.DataSize > 0)
            {
                DataBuffer.CopyIntoBuffer(buf);
                _stringValue = "";
                _type = (SNMPValueType)valueType;
                EncodeLen(_dataBuffer.DataSize, true);
                CalcTLVLen();
                Encoded = true;
            }
            return TLVOutputLen;
        }
    }
}
