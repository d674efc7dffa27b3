using System;
using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMP protocol data unit: request id, error values and variable bindings.
    /// </summary>
    class PDU
    {
        /// <summary>
        /// Set by EncodePDU and reused by GetEncodedData and AppendEncodedData, so those two depend
        /// on an earlier EncodePDU call.
        /// </summary>
        private int _allocLen;
        private int _pduLen;
        private int _pduTLVLen;

        public PDU()
        {
            RequestId = new TLV("", SNMPValueType.Int);
            ErrorStatus = new TLV("", SNMPValueType.Int);
            ErrorIndex = new TLV("", SNMPValueType.Int);
            VarBinds = new List<VarBind>();
        }

        /// <summary>
        /// Copy ctor - implemented to get around the automatic
        /// shallow copy in .NET
        /// </summary>
        /// <param name="pdu">the source pdu to copy</param>
        public PDU(PDU pdu)
        {
            if (pdu == null)
                throw new ArgumentNullException();

            RequestId = new TLV(pdu.RequestId);
            ErrorStatus = new TLV(pdu.ErrorStatus);
            ErrorIndex = new TLV(pdu.ErrorIndex);
            Type = pdu.Type;
            VarBinds = new List<VarBind>();

            //iterate through the list of VarBinds and 
            //add a copy of each one to our new PDU
            foreach (VarBind vb in pdu.VarBinds)
                VarBinds.Add(new VarBind(vb));
        }

        public int VarBindTotalLen { get; private set; }
        public TLV RequestId { get; }
        public TLV ErrorStatus { get; }
        public TLV ErrorIndex { get; }
        public List<VarBind> VarBinds { get; }
        public SNMPPDUType Type { get; set; }


        /// <summary>
        /// Clears our internal list of variable binding objects
        /// </summary>
        internal void ClearVarBinds()
        {
            VarBinds.Clear();
        }

        /// <summary>
        /// Initializes ErrorStatus and ErrorIndex to 0
        /// </summary>
        internal void InitErrorVals()
        {
            ErrorStatus.SetValueAndType(0, SNMPValueType.Int);
            ErrorIndex.SetValueAndType(0, SNMPValueType.Int);
        }

        /// <summary>
        /// Initialize our RequestID value, this
        /// is done in the command object, but is at
        /// the PDU level data
        /// </summary>
        /// <param name="RequestID">the numberic request id value</param>
        internal void InitRequestId(uint RequestID)
        {
            RequestId.SetValueAndType(RequestID, SNMPValueType.Int);
        }

        /// <summary>
        /// Creates a new VarBind and adds it to our internal list of variable binding objects
        /// </summary>
        /// <param name="OIDString">string representation of the OID</param>
        internal void AddRequestOIDToVarBindChain(string OIDString)
        {
            VarBind vb = new VarBind(new TLV(OIDString, SNMPValueType.Oid),
                new TLV("", SNMPValueType.Null));

            VarBinds.Add(vb);
        }

        /// <summary>
        /// Encodes all of the variable binding object in our list to their TLV form. This
        /// is done to prepare the data to be sent over the wire
        /// </summary>
        /// <returns>total length of all variable binding object</returns>
        private int EncodeVarBinds()
        {
            VarBindTotalLen = 0;

            foreach (VarBind vb in VarBinds)
                VarBindTotalLen += vb.EncodeVarBind();

            return VarBindTotalLen;
        }

        /// <summary>
        /// Encodes all PDU TLV's to prepare the data to be sent over the wire
        /// </summary>
        /// <returns>total length of all PDU TLVs</returns>
        private int EncodePDUTLVs()
        {
            _pduTLVLen = RequestId.EncodeTLV();
            _pduTLVLen += ErrorStatus.EncodeTLV();
            _pduTLVLen += ErrorIndex.EncodeTLV();            

            return _pduTLVLen;
        }

        /// <summary>
        /// This function determines how much memory should be allocated for the encoded form
        /// of the PDU. 
        /// </summary>
        /// <returns>total bytes required for encoded PDU form</returns>
        internal int EncodePDU()
        {
            // A request id of zero is treated as unset, so encoding fails rather than sending a
            // PDU with no id.
            if (RequestId.NumberValue == 0)
                throw new InvalidOperationException("RequestID must be set before encoding the PDU");

            _pduLen = EncodeVarBinds();
            // The varbind list header is counted here as one type byte plus its length bytes, so
            // _pduLen covers the request id, error fields and the whole varbind sequence but not
            // the PDU's own type and length.
            _pduLen += 1 + SNMPUtility.BytesToEncodeLen(_pduLen);
            _pduLen += EncodePDUTLVs();
            // The final size adds the PDU type byte and the bytes needed to encode _pduLen, so
            // _allocLen is the full encoded size of this PDU.
            _allocLen = _pduLen + 1 + SNMPUtility.BytesToEncodeLen(_pduLen);

            return _allocLen;
        }

        internal string GetFirstVarBindObjectString()
        {
            if (VarBinds.Count > 0 && VarBinds[0] != null)
                return VarBinds[0].Object.StringValue;

            // An empty list, or a null first entry, yields an empty string rather than null.
            return "";
        }

        /// <summary>
        /// Returns the encoded data
        /// </summary>
        /// <returns>a ByteBuffer containing the BER encoded object</returns>
        internal ByteBuffer GetEncodedData()
        {
            ByteBuffer buffer = new ByteBuffer(_allocLen);

            if (buffer == null)
                return buffer;

            AppendEncodedData(ref buffer);

            return buffer;
        }

        /// <summary>
        /// Appends the encoded pdu to our byte buffer 
        /// </summary>
        /// <param name="b">the buffer to append the data to</param>
        internal void AppendEncodedData(ref ByteBuffer b)
        {
            if (b == null)
                throw new ArgumentNullException();

            // This reads _allocLen, which only EncodePDU sets, so EncodePDU must run before
            // appending or the size check uses a stale or zero value.
            b.VerifyBufferSize(_allocLen);

            //first encode the pdu type
            b.AppendToBuffer((byte)Type);
            //next encode the length of all data that comes next, that is pduTLVLen
            SNMPUtility.AppendEncodedLen(ref b, _pduLen);

            //the request_id is encoded like a normal TLV, except the type is ignored, only 
            //the actual value of the requestid is essential
            RequestId.AppendEncodedData(ref b);
            ErrorStatus.AppendEncodedData(ref b);
            ErrorIndex.AppendEncodedData(ref b);

            //append the var binds data
            b.AppendToBuffer((byte)(SNMPValueType.Sequence | SNMPValueType.Constructed));


            // VarBindTotalLen is the value left by the last EncodePDU call; adding or removing
            // varbinds after encoding makes this length disagree with what follows.
            SNMPUtility.AppendEncodedLen(ref b, VarBindTotalLen);

            foreach (VarBind vb in VarBinds)
            {
                //append the sequence/constructed type for the next TLV
                b.AppendToBuffer((byte)(SNMPValueType.Sequence | SNMPValueType.Constructed));

                //next encode the length of the var bind TLV
                SNMPUtility.AppendEncodedLen(ref b, vb.GetTLVLen());

                //this is the object tlv type
                vb.Object.AppendEncodedData(ref b);

                //this is the value tlv type
                vb.Value.AppendEncodedData(ref b);
            }
        }

        /// <summary>
        /// Takes binary encoded data and sets the attributes of our PDU object
        /// </summary>
        /// <param name="buffer">byte array of encoded PDU data</param>
        /// <returns>the number of characters processed</returns>
        internal int SetContentsFromBuffer(ref ByteBuffer buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // Reset all lengths and varbinds first so a parse that fails midway leaves no values
            // from an earlier encode or parse.
            _allocLen = 0;
            _pduLen = 0;
            _pduTLVLen = 0;
            VarBindTotalLen = 0;
            
            ClearVarBinds();

            //keep track of number of characters processed
            int offset = buffer.CurrentPos;

            //first type
            Type = (SNMPPDUType)buffer[buffer.CurrentPos++];

            //total PDU len
            _pduLen = SNMPUtility.LenFromBytes(ref buffer);

            //make sure we wont read off the end of the packet
            if ((buffer.CurrentPos + _pduLen) > buffer.DataSize)
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "PDUSetContentsFromBuffer() Size check failed!");
                // Returning zero signals failure to the caller rather than throwing; the PDU is
                // left partly reset.
                return 0;
            }

            // These three values are read in wire order; changing the order would misread every
            // field after them.
            RequestId.SetContentsFromBuffer(ref buffer);
            ErrorStatus.SetContentsFromBuffer(ref buffer);
            ErrorIndex.SetContentsFromBuffer(ref buffer);


            //should be a sequence/construct (for VarBindList)
            if (buffer[buffer.CurrentPos++] != (byte)(SNMPValueType.Sequence | SNMPValueType.Constructed))
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "PDU::SetContentsFromBuffer, Invalid packet structure");
                // Zero means failure here too, although the type byte and request fields have
                // already been consumed from the buffer.
                return 0;
            }

            //first, we need to get the total length of all varbinds combined
            VarBindTotalLen = SNMPUtility.LenFromBytes(ref buffer);
            // A separate countdown is kept so VarBindTotalLen still reports the declared length
            // after the loop.
            int varBindChainLen = VarBindTotalLen;

            //loop through all VarBinds and process them
            //should be expected varBindChainLen counter to zero, but for safety
            //check for a sequence type and contrusted type
            while ((varBindChainLen > 0) && (buffer[buffer.CurrentPos] ==
                (byte)(SNMPValueType.Sequence | SNMPValueType.Constructed)))
            {
                var v = new VarBind();
                // Each varbind reports the bytes it consumed; the loop stops once the declared
                // length is used up or the next byte is not a sequence header, so trailing data is
                // left unread.
                varBindChainLen -= v.SetContentsFromBuffer(ref buffer);
                VarBinds.Add(v);
            }

            //return how many bytes we processed
            return buffer.CurrentPos - offset;
        }
    }
}
