/*
 * Pairs an object identifier TLV with a value TLV as one SNMP variable binding, encoded as an
 * ASN.1 SEQUENCE. EncodeVarBind encodes each part only if it is not already encoded, then works
 * out the content and total sizes for the sequence header. SetContentsFromBuffer reads the
 * sequence header and parses the two inner TLVs in order.
 */
using System;

namespace ValteMex.Net.SNMP
{
    internal class VarBind
    {
        private TLV _objectHolder;
        private TLV _valueHolder;

        public VarBind()
        {
            _objectHolder = new TLV();
            _objectHolder.Type = SNMPValueType.OID_TYPE_OID;
            _valueHolder = new TLV();
        }

        /// <summary>
        /// Copies both TLVs, so the new binding does not share them with the source, and forces the
        /// object part to the OID type.
        /// </summary>
        public VarBind(VarBind varBind)
        {
            _objectHolder = new TLV(varBind.Object);
            _objectHolder.Type = SNMPValueType.OID_TYPE_OID;
            _valueHolder = new TLV(varBind.Value);
        }

        public VarBind(TLV tlvObject, TLV tlvValue)
        {
            _objectHolder = new TLV(tlvObject);
            _objectHolder.Type = SNMPValueType.OID_TYPE_OID;
            _valueHolder = new TLV(tlvValue);
        }

        public void SetValue(string value, SNMPValueType valueType)
        {
            Value.SetValueAndType(value, valueType);
        }

        public void SetObject(string value, SNMPValueType valueType)
        {
            Object.SetValueAndType(value, valueType);
        }

        public int GetTotalLen()
        {
            return TotalLen;
        }

        public int GetTLVLen()
        {
            return TLVLen;
        }

        /// <summary>
        /// Re-encodes only parts whose Encoded flag was cleared by a setter. TLVLen is the sum of
        /// the two triples; TotalLen adds the 1-byte SEQUENCE tag and its length bytes. For
        /// example, 10 + 4 gives 14, and 16 in total when 14 takes one length byte.
        /// </summary>
        public int EncodeVarBind()
        {
            if (!Object.Encoded)
                Object.EncodeTLV();

            if (!Value.Encoded)
                Value.EncodeTLV();

            TLVLen = Object.TLVOutputLen + Value.TLVOutputLen;
            TotalLen = TLVLen + 1 + SNMPUtility.BytesToEncodeLen(TLVLen);

            return TotalLen;
        }

        public int SetContentsFromBuffer(ref ByteBuffer buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // 48 is 0x30, the SEQUENCE tag; any other byte returns 0 without moving CurrentPos.
            if (buffer[buffer.CurrentPos] != 48)
            { // Sequence
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "VarBind::SetContentsFromBuffer() Size check failed!");
                return 0;
            }
            int startPos = buffer.CurrentPos;
            buffer.CurrentPos++;

            TLVLen = SNMPUtility.LenFromBytes(ref buffer);

            Object.SetContentsFromBuffer(ref buffer);
            Value.SetContentsFromBuffer(ref buffer);

            // Returns the bytes consumed from the tag through the end of the value triple.
            return buffer.CurrentPos - startPos;
        }

        // ASN.1 length of the encoded contents
        public int TLVLen { get; private set; }
        // ASN.1 length for total encoded length including 1 byte for the tag and all the len bytes.
        public int TotalLen { get; private set; }

        /// <summary>
        /// Lazily creates an empty TLV, which keeps the default NULL type, not OID. The setter
        /// stores the given reference without copying it.
        /// </summary>
        public TLV Object
        {
            get
            {
                if (_objectHolder == null)
                {
                    _objectHolder = new TLV();
                }
                return _objectHolder;
            }
            set
            {
                _objectHolder = value;
            }
        }
        public TLV Value
        {
            get
            {
                if (_valueHolder == null)
                {
                    _valueHolder = new TLV();
                }
                return _valueHolder;
            }
            set
            {
                _valueHolder = value;
            }
        }
    }
}
