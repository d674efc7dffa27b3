using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// SNMP ProtocolData Unit: defines the sequence:
	/// 
	///		PDU Header (as first parameter from the calling code)
	///		Request ID	- 32bit integer
	///		Error Status - 32bit integer
	///		Error Index - 32bit Integer
	///		VarBindChain
	///</summary>
	internal class PDU
	{
		#region VARIABLES

		#region TLV VARIABLES
		private TLV			requestId;
		private TLV			errorStatus;
		private TLV			errorIndex;
		#endregion
		#region OTHER VARIABLES
		private List<VarBind>		varBinds;
		private SNMPPDUType			type;
		private int					varBindTotalLen;
		private int					allocLen;
		private int					pduLen;
		private int					pduTLVLen;
		#endregion
		#endregion

		#region CONSTRUCTORS
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PDU()
			: base()
		{
			this.requestId		= new TLV("",SNMPValueType.Integer);
			this.errorStatus	= new TLV("",SNMPValueType.Integer);
			this.errorIndex		= new TLV("",SNMPValueType.Integer);
			this.varBinds		= new List<VarBind>();
		}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="pdu">PDU to copy</param>
		public PDU(PDU pdu)
			: base()
		{
			if (pdu == null)
			{
				throw new ArgumentNullException();
			}

			// Each TLV and var bind is copied into a new object, so later changes to the source
			// PDU do not show up in this copy.
			this.requestId	= new TLV(pdu.RequestId);
			this.errorStatus	= new TLV(pdu.ErrorStatus);
			this.errorIndex		= new TLV(pdu.ErrorIndex);
			this.type			= pdu.type;
			this.varBinds		= new List<VarBind>();

			foreach (VarBind v in pdu.varBinds)
			{
				this.varBinds.Add(new VarBind(v));
			}
		}

		public int VarBindTotalLen
		{
		    get { return varBindTotalLen; }
		}
		#endregion
		#region PUBLIC PROPERTIES

		/// <summary>
		/// Returns the requestId TLV for this PDU
		/// </summary>
		public TLV RequestId
		{
			get {return this.requestId;}
		}

		/// <summary>
		/// Returns the error status TLV for this PDU
		/// </summary>
		public TLV ErrorStatus
		{
			get {return this.errorStatus;}
		}

		/// <summary>
		/// Returns the error index TLV for this PDU
		/// </summary>
		public TLV ErrorIndex
		{
			get {return this.errorIndex;}
		}

		/// <summary>
		/// Returns the VarBind chain
		/// </summary>
		public List<VarBind> VarBinds
		{
			get {return this.varBinds;}
		}

		/// <summary>
		/// Returns/sets the PDU type
		/// </summary>
		public SNMPPDUType Type
		{
			get {return this.type;}
			set {this.type = value;}
		}

		#endregion

		#region INTERNAL METHODS

		/// <summary>
		/// Clears the Varbind chain but doesn't release any memory that may have been allocated.
		/// This allows us to reuse the chain without allocating/deallocating more memory.
		/// </summary>
		internal void ClearVarBinds()
		{
			this.varBinds.Clear();
		}

		/// <summary>
		/// Initialises the Error Status and Index values to zero.  Should only
		/// be used for Request PDUs
		/// </summary>
		internal void InitErrorVals()
		{
			this.errorIndex.SetValueAndType(0,SNMPValueType.Integer);
			this.errorStatus.SetValueAndType(0,SNMPValueType.Integer);
		}

		/// <summary>
		/// Initialises the request id TLV
		/// </summary>
		/// <param name="RequestID">RequestID to set</param>
		internal void InitRequestId(uint RequestID)
		{
			this.requestId.SetValueAndType(RequestID,SNMPValueType.Integer);
		}

		/// <summary>
		/// Adds a request OIDString to the VarBind chain with a null value
		/// </summary>
		/// <param name="OIDString">OIDString to add</param>
		internal void AddRequestOIDToVarBindChain(string OIDString)
		{
			VarBind varBind = new VarBind(new TLV(OIDString,SNMPValueType.ObjectIdentifier),
				new TLV("",SNMPValueType.Null));

			this.varBinds.Add(varBind);
		}

		/// <summary>
		/// Encodes the varbind chain
		/// </summary>
		/// <returns>Length of encoded VarBind chain</returns>
		private int EncodeVarBinds()
		{
			this.varBindTotalLen = 0;

			foreach (VarBind varBind in this.VarBinds)
			{
				this.varBindTotalLen += varBind.EncodeVarBind();
			}

			return this.varBindTotalLen;
		}

		/// <summary>
		/// Encodes the 3 TLVs for this PDU
		/// </summary>
		/// <returns>The length of the 3 encoded TLVs</returns>
		private int EncodePDUTLVs()
		{
			this.pduTLVLen  = this.requestId.EncodeTLV();
			this.pduTLVLen += this.errorStatus.EncodeTLV();
			this.pduTLVLen += this.errorIndex.EncodeTLV();
			return this.pduTLVLen;
		}

		/// <summary>
		/// Encodes the PDU (TLVs + VarBinds).
		/// Must be called ONCE all VarBinds have been created
		/// </summary>
		/// <returns>Length of encoded PDU</returns>
		internal int EncodePDU()
		{
			// Zero is treated as "not set", so a request id of 0 can never be encoded.
			if (this.requestId.NumberValue == 0)
			{
                throw new InvalidOperationException("RequestID must be set before encoding the PDU");
			}

			//Encode the VarBindChain, get the length
			this.pduLen = this.EncodeVarBinds();
			//Calc the overall length by adding in the length of the length
			this.pduLen += 1 + SNMPUtility.BytesToEncodeLen(this.pduLen);
			//Encode the 3 TLVs, and accumulate the length
			this.pduLen += this.EncodePDUTLVs();
			//Figure out the total length allocation = pduLen + 1 + sizeNeeded for encoding an int
			this.allocLen = this.pduLen + 1 + SNMPUtility.BytesToEncodeLen(this.pduLen);
			return this.allocLen;
		}

		/// <summary>
		/// Gets the string value of the first VarBind in the VarBind chain.
		/// Used for tracing.
		/// </summary>
		internal string GetFirstVarBindObjectString()
		{
			if (this.VarBinds.Count > 0 && this.VarBinds[0] != null)
			{
				return VarBinds[0].Object.StringValue;
			}
			else
			{
				return "";
			}
		}

		
		/// <summary>
		/// Gets the encoded data in this (pdu) into a new ByteBuffer.
		/// </summary>
		/// <returns>ByteBuffer containing encoded data from this and all subordinates</returns>
		internal ByteBuffer GetEncodedData()
		{
			// allocLen is only valid after EncodePDU; before that it is 0 or left over from a
			// parse.
			ByteBuffer bufOut = new ByteBuffer(allocLen);

			if (bufOut == null)
			{
				return bufOut;
			}

			AppendEncodedData(ref bufOut);
			return bufOut;
		}

		/// <summary>
		/// Appends encoded data from this (pdu) to the passed in ByteBuffer.
		/// </summary>
		internal void AppendEncodedData(ref ByteBuffer b)
		{
			if (b == null)
			{
				throw new ArgumentNullException();
			}
			// This writer depends on EncodePDU having filled pduLen, varBindTotalLen and each var
			// bind's encoded length; stale values produce a malformed packet.
			b.VerifyBufferSize(this.allocLen);
			b.AppendToBuffer((byte) this.Type);
			SNMPUtility.AppendEncodedLen(ref b,this.pduLen);	//Append length of rest of pdu encoded data
			this.requestId.AppendEncodedData(ref b);		//Append request ID TLV
			this.errorStatus.AppendEncodedData(ref b);		//Append error status TLV
			this.errorIndex.AppendEncodedData(ref b);		//Append error index TLV
			b.AppendToBuffer((byte)SNMPValueType.Sequence);	//Append sequence id of varbind chain
			SNMPUtility.AppendEncodedLen(ref b,this.varBindTotalLen);
			foreach (VarBind v in this.VarBinds)
			{
				b.AppendToBuffer((byte)SNMPValueType.Sequence);
				SNMPUtility.AppendEncodedLen(ref b,v.GetTLVLen());
				v.Object.AppendEncodedData(ref b);
				v.Value.AppendEncodedData(ref b);
			}
		}

		/// <summary>
		/// Sets the contents of this PDU by parsing the passed in buffer.
		/// Assumes that buffer contains almost exactly what is in this PDU.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing encoded PDU</param>
		/// <returns>length of PDU</returns>
		internal int SetContentsFromBuffer(ref ByteBuffer buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			this.allocLen = this.pduLen = this.pduTLVLen = this.varBindTotalLen = 0;
			// Clearing here lets one PDU object be reused for several parses without growing the
			// chain.
			this.ClearVarBinds();	//Should never have to allocate memory in ClearVarBinds because this
									//is only being called for a response PDU and there shouldn't be
									//any existing varbinds
			int startingPos = buffer.CurrentPos;
			// The first byte is the PDU tag and is stored as the type without checking it against
			// known values.
			this.type = (SNMPPDUType) buffer[buffer.CurrentPos++];
			// pduLen covers everything after the tag and length bytes, so the size check below
			// compares it against the bytes remaining from the current position.
			this.pduLen = SNMPUtility.LenFromBytes(ref buffer);

			if ((buffer.CurrentPos + this.pduLen) > buffer.DataSize)
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error",
						"PDUSetContentsFromBuffer() Size check failed!");
				}

				return 0;
			}

			// Each TLV parser returns the bytes it consumed and the position is advanced here, so
			// the three fields must be read in this wire order: request id, error status, error
			// index.
			buffer.CurrentPos += this.requestId.SetContentsFromBuffer(ref buffer);
			buffer.CurrentPos += this.errorStatus.SetContentsFromBuffer(ref buffer);
			buffer.CurrentPos += this.errorIndex.SetContentsFromBuffer(ref buffer);
			// The var-bind chain must open with a Sequence tag; a missing or different tag makes
			// the whole parse fail and return 0.
			if ((buffer.CurrentPos >= buffer.DataSize) ||
				((SNMPValueType)buffer[buffer.CurrentPos++] != SNMPValueType.Sequence))
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error",
						"PDU::SetContentsFromBuffer, Invalid packet structure");
				}
				return 0;
			}
			this.varBindTotalLen = SNMPUtility.LenFromBytes(ref buffer);
			// A negative length is rejected as well as one running past the data, so ableToParse
			// always starts in range.
			if ((this.varBindTotalLen < 0) || ((buffer.CurrentPos + this.varBindTotalLen) > buffer.DataSize))
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error",
						"PDU::SetContentsFromBuffer, VarBind chain size check failed");
				}
				return 0;
			}
			int ableToParse = this.varBindTotalLen;

			// The loop stops at the first byte that is not a Sequence tag, even if ableToParse is
			// still positive, so trailing bytes are left unread and do not count as an error.
			while ((ableToParse > 0) && (buffer.CurrentPos < buffer.DataSize) &&
				(buffer[buffer.CurrentPos] == (byte)SNMPValueType.Sequence))
			{
				VarBind v = new VarBind();
				int parsedLen = v.SetContentsFromBuffer(ref buffer);	//how many bytes were encoded in this varbind?
				// A var bind that consumes zero bytes would otherwise loop forever on the same
				// position, so zero is treated as failure along with negative values.
				if (parsedLen <= 0)
				{
					if (SNMPLog.IsLogEnabled("Error"))
					{
						SNMPLog.LogMessage("Error",
							"PDU::SetContentsFromBuffer, Invalid VarBind structure");
					}
					return 0;
				}
				ableToParse -= parsedLen;
				this.VarBinds.Add(v);
			}
			// The return value is the bytes actually consumed from the tag onward, which can
			// differ from pduLen plus header when parsing stops early.
			return (buffer.CurrentPos - startingPos);
		}
		#endregion
	}
}
