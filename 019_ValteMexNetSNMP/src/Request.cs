/*
 * Builds and parses one SNMP request packet and carries the per-request settings, callbacks and
 * SNMPv3 session state used while it is outstanding. Encode picks between the v1/v2c layout
 * (version, community, PDU) and the v3 layout, which is built by SessionToV3Fields and EncodeV3,
 * then encrypted and signed in place. Decode handles v1/v2c replies. DecodeV3 parses a v3 reply,
 * checks its digest, decrypts it and moves the shared CSession through its discovery states.
 * Settings left at RequestNotSets sentinels are filled from RequestDefaults or merged from another
 * Request before sending.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// Holds one outstanding SNMP operation. The same instance is reused for encoding the outgoing
	/// packet and decoding the reply into _buffer, _pdu and _v3Fields.
	/// </summary>
	internal class Request
	{
		/// <summary>
		/// Version and community TLVs are created once and re-filled on every v1/v2c encode or
		/// decode, so they always reflect the last packet handled.
		/// </summary>
		private readonly TLV _communityTLV;
		private readonly TLV _versionTLV;
		/// <summary>
		/// Raw packet bytes: the encoded request after BuildPacket, or the received reply that
		/// Decode and DecodeV3 parse in place.
		/// </summary>
		private ByteBuffer _buffer;
		private PDU _pdu;
		/// <summary>
		/// Header and security-parameter TLVs of the last v3 packet encoded or decoded;
		/// SessionToV3Fields fills them from the session before encoding.
		/// </summary>
		private CVersion3Fields _v3Fields;
		private CSession _session;

		/// <summary>
		/// Created lazily, so reading PDU never returns null; methods that touch _pdu directly rely
		/// on an earlier read of this property or on decoding having run.
		/// </summary>
		public PDU PDU
		{
			get
			{
				if (this._pdu == null)
				{
					this._pdu = new PDU();
				}
				return this._pdu;
			}
		}
		public TaskScheduler Scheduler
		{
			get;
			set;
		}
		/// <summary>
		/// The getter creates an empty session on first use; the setter lets several requests share
		/// one session object, which DecodeV3 updates during discovery.
		/// </summary>
		public CSession Session
		{
			get
			{
				if (this._session == null)
				{
					this._session = new CSession();
				}
				return this._session;
			}
			set { this._session = value; }
		}
		public CVersion3Fields V3Fields
		{
			get
			{
				if (this._v3Fields == null)
				{
					this._v3Fields = new CVersion3Fields();
				}
				return this._v3Fields;
			}
		}
		public object UserObject
		{
			get;
			set;
		}
		public ISNMPReply ReplyInterface
		{
			get;
			set;
		}
		public SNMPReply.ReplyDelegate ReplyDelegate
		{
			get;
			set;
		}
		public uint Error
		{
			get;
			set;
		}
		public string ExtraError
		{
			get;
			set;
		}
		public IPAddress IP
		{
			get;
			set;
		}
		public int Port
		{
			get;
			set;
		}
		public int SendingPort
		{
			get;
			set;
		}
		public int TrapTargetPort
		{
			get;
			set;
		}
		public int Retries
		{
			get;
			set;
		}
		public int Timeout
		{
			get;
			set;
		}
		public ManualResetEvent CompleteEvent
		{
			get;
			set;
		}
		public CancellationToken CancelEvent
		{
			get;
			set;
		}
		public bool Async
		{
			get;
			set;
		}
		public string NodeId
		{
			get;
			set;
		}
		public int NonRepeaters
		{
			get;
			set;
		}
		public int MaxReps
		{
			get;
			set;
		}
		public string Community
		{
			get;
			set;
		}
		public int Version
		{
			get;
			set;
		}
		public uint RequestID
		{
			get;
			set;
		}
		public uint TransID
		{
			get;
			set;
		}
		public uint OriginalTransID
		{
			get;
			set;
		}
		public SNMPQueryType AppReqType
		{
			get;
			set;
		}
		public string WalkOID
		{
			get;
			set;
		}
		public bool WalkComplete
		{
			get;
			set;
		}
		public bool WalkCancel
		{
			get;
			set;
		}
		public ByteBuffer Buffer
		{
			get
			{
				return this._buffer;
			}
			set
			{
				this._buffer = value;
			}
		}
		/// <summary>
		/// Varbinds queued for a later request; copied by reference into a new list by the copy
		/// constructor.
		/// </summary>
		public List<VarBind> PendingVarBinds
		{
			get;
			set;
		}
		public SNMPQueryType PendingRequestType
		{
			get;
			set;
		}
		public DateTime TimeStamp
		{
			get;
			set;
		}
		public RequestTimeoutData TimeoutData
		{
			get;
			set;
		}
		internal RequestDuration Duration
		{
			get;
			private set;
		}

		public Request()
			: this(false)
		{
		}

		/// <summary>
		/// Starts every tunable setting at its RequestNotSets sentinel, so FillDefaultFields and
		/// FillNonDefaultFields can tell which values the caller actually set. Strings start as ""
		/// rather than null because later code reads their Length.
		/// </summary>
		public Request(bool measureDuration)
		{
			this._communityTLV = new TLV();
			this.Community = "";
			this._versionTLV = new TLV();
			this.Version = RequestNotSets.Version;
			this.Port = RequestNotSets.Port;
			this.TrapTargetPort = RequestNotSets.TrapTargetPort;
			this.SendingPort = RequestNotSets.SendingPort;
			this.Timeout = RequestNotSets.Timeout;
			this.Retries = RequestNotSets.Retries;
			this.AppReqType = RequestNotSets.QueryType;
			this.Version = RequestNotSets.Version;
			this.MaxReps = RequestNotSets.MaxReps;
			this.NonRepeaters = RequestNotSets.NonRepeaters;
			this.WalkOID = "";
			this.ExtraError = "";
			this.NodeId = "";
			this.TransID = 0;
			this.OriginalTransID = 0;
			this.Duration = new RequestDuration(measureDuration);
		}

		/// <summary>
		/// Copies another request. TLVs, buffer, PDU, v3 fields, session and duration are rebuilt
		/// through their own copy constructors, while callbacks, CompleteEvent, UserObject and
		/// TimeoutData are shared references.
		/// </summary>
		public Request(Request reqIn)
		{
			this.Scheduler = reqIn.Scheduler;
			this.UserObject = reqIn.UserObject;
			this.ReplyInterface = reqIn.ReplyInterface;
			this.ReplyDelegate = reqIn.ReplyDelegate;
			this.Error = reqIn.Error;
			this.ExtraError = reqIn.ExtraError;
			this.IP = reqIn.IP;
			this.Port = reqIn.Port;
			this.SendingPort = reqIn.SendingPort;
			this.TrapTargetPort = reqIn.TrapTargetPort;
			this.Retries = reqIn.Retries;
			this.Timeout = reqIn.Timeout;
			this.CompleteEvent = reqIn.CompleteEvent;
			this.CancelEvent = reqIn.CancelEvent;
			this.Async = reqIn.Async;
			this.NodeId = reqIn.NodeId;
			this.NonRepeaters = reqIn.NonRepeaters;
			this.MaxReps = reqIn.MaxReps;
			this._communityTLV = new TLV(reqIn._communityTLV);
			this.Community = reqIn.Community;
			this._versionTLV = new TLV(reqIn._versionTLV);
			this.Version = reqIn.Version;
			this.RequestID = reqIn.RequestID;
			this.TransID = reqIn.TransID;
			this.OriginalTransID = reqIn.OriginalTransID;
			this.AppReqType = reqIn.AppReqType;
			this.WalkOID = reqIn.WalkOID;
			this.WalkComplete = reqIn.WalkComplete;
			this.WalkCancel = reqIn.WalkCancel;
			if (reqIn._buffer != null)
			{
				this._buffer = new ByteBuffer(reqIn._buffer);
			}
			if (reqIn._pdu != null)
			{
				this._pdu = new PDU(reqIn.PDU);
			}
			// The list is new, but each VarBind object is the same instance as in the source
			// request.
			if (reqIn.PendingVarBinds != null)
			{
				this.PendingVarBinds = new List<VarBind>();
				foreach (VarBind b in reqIn.PendingVarBinds)
				{
					this.PendingVarBinds.Add(b);
				}
			}
			this.PendingRequestType = reqIn.PendingRequestType;
			if (reqIn._v3Fields != null)
			{
				this._v3Fields = new CVersion3Fields(reqIn._v3Fields);
			}
			if (reqIn._session != null)
			{
				this._session = new CSession(reqIn._session);
			}
			this.TimeStamp = reqIn.TimeStamp;
			this.TimeoutData = reqIn.TimeoutData;
			this.Duration = new RequestDuration(reqIn.Duration);
		}

		/// <summary>
		/// Wakes a synchronous caller blocked on CompleteEvent; asynchronous requests report
		/// through their reply callbacks instead, so nothing is signalled.
		/// </summary>
		internal void ReleaseSyncCall()
		{
			if (!this.Async)
			{
				if (this.CompleteEvent != null)
				{
					this.CompleteEvent.Set();
				}
			}
		}

		/// <summary>
		/// Uses the numeric Error as the resource key, e.g. Error 31208 looks up the string named
		/// "31208" in the current resource culture.
		/// </summary>
		internal string ErrorDescription
		{
			get
			{
				// Retrieve the value of the specified string resource.
				string msg = "";
                
                try
                {
                    msg = ValteMex.Net.SNMP.CSharp.SNMPStrings.ResourceManager.GetString(Error.ToString(), ValteMex.Net.SNMP.CSharp.SNMPStrings.Culture);
                }
                catch(Exception ex)
                {
                    if (SNMPLog.IsLogEnabled("Error"))
                        SNMPLog.LogMessage("Error", "Error Looking up an error description, " + ex.Message);
                }
                
				// If GetString returns null, C# string concatenation treats it as empty, giving "
				// " followed by ExtraError.
				msg += " " + ExtraError;
				return msg;
			}
		}

		/// <summary>
		/// Stores the encoded packet in _buffer; false means Encode returned null and Error usually
		/// holds the reason.
		/// </summary>
		internal bool BuildPacket()
		{
			this._buffer = this.Encode();
			return this._buffer != null;
		}

		/// <summary>
		/// Master encoder: fills default ports, adjusts bulk and trap fields, then emits either a
		/// v3 message, encrypted and signed as the session requires, or a v1/v2c sequence. It
		/// throws when no usable IP is set and returns null on v3 failures after setting Error.
		/// </summary>
		internal ByteBuffer Encode()
		{
			ByteBuffer result = null;
			if (this.IP == null || this.IP.ToString() == "0.0.0.0")
			{
				throw new InvalidOperationException("IP Address has not been set!");
			}
			// Set to defaults if not defined
			if (this.PDU.Type != SNMPPDUType.Trap)
			{
				// Standard SNMP ports: 161 for requests, 162 for traps, used only when Port is
				// still 0.
				if (this.Port == 0)
				{
					this.Port = 161;
				}
			}
			else
			{
				if (this.Port == 0)
				{
					this.Port = 162;
				}
			}
			// Sanity check
			if (this._pdu.Type == SNMPPDUType.GetBulk || this._pdu.Type == SNMPPDUType.Trap)
			{
				// _pdu is safe to use directly from here because the PDU property read above
				// created it if missing. A Version of 0 is raised to 1 for bulk and trap PDUs.
				if (this.Version == 0)
					this.Version = 1;
				// Put the Non-Repeater and Max-Repetitions for bulk get in the right spot
				if (this._pdu.Type == SNMPPDUType.GetBulk)
				{
					// GetBulk carries max-repetitions and non-repeaters in the slots that other
					// PDUs use for error index and error status.
					this._pdu.ErrorIndex.NumberValue = this.MaxReps;// MaxRepetitions
					this._pdu.ErrorStatus.NumberValue = this.NonRepeaters;// NonRepeaters
				}
			}
			// The PDU request ID and, for v3, the message ID both come from RequestID.
			this._pdu.InitRequestId(this.RequestID);
			// Encode is the master encode function, it figures out what version to do
			if (this.Version == 3)
			{
				// v3 cannot encode without a session object; _session is checked directly, so the
				// lazy Session getter is not used here.
				if (this._session == null)
				{
					this.Error = 31208;
					return result;
				}
				result = this.EncodeV3();
				if (result == null)
				{
					return result;
				}
				// Create auth digest
				if (((byte)this._session.Flags & AUTH_BIT) != 0 && this._session.State != SNMPv3SessionState.Uninitialized)
				{
					// Encryption runs before the digest so that the HMAC covers the encrypted
					// bytes actually sent.
					if (((byte)this._session.Flags & PRIV_BIT) != 0)
					{
						//if encryption was configured, encrypt the PDU after the first roundtrip (DiscoveryComplete)
						if(this._session.State == SNMPv3SessionState.DiscoveryComplete || this._session.State == SNMPv3SessionState.Init2) {
							// Privacy is applied only once discovery has reached Init2 or
							// DiscoveryComplete, matching SessionToV3Fields, which sets the
							// privacy flag and IV only in those states.
							if (!this.EncryptPDU(ref result))
							{
								result = null;
								return result;
							}
						}
					}
					// The auth-params field already holds zeros from GetAuthHexValue, so the
					// digest is computed over the packet with a zero-filled field and then written
					// into it.
					ByteBuffer bufDigest = Request.CreateAuthDigest(result, this._session.AuthKey, this._session.AuthType);
					if (bufDigest == null)
					{
						this.Error = 31224;
						return null;
					}
					// don't add zero length digests
					if (bufDigest.DataSize > 11)
					{
						// CreateAuthDigest returns an empty buffer when the key is shorter than 16
						// bytes; the size test turns that case into error 31224 instead of sending
						// an unsigned packet.
						Request.WriteAuthDigestToPacket(ref result, bufDigest, this._session.AuthType);
					}
					else
					{
						this.Error = 31224;
						return null;
					}
				}
			}
			else
			{
				// EncodePDU and EncodeTLV return encoded sizes, which are summed to produce the
				// outer sequence length before any bytes are written.
				int pduLen = this._pdu.EncodePDU();
				this._versionTLV.SetValueAndType(this.Version.ToString(), SNMPValueType.ASN_INTEGER);
				this._communityTLV.SetValueAndType(this.Community, SNMPValueType.ASN_OCTETSTRING);
				int communityLen = this._versionTLV.EncodeTLV() + this._communityTLV.EncodeTLV();
				int packetLen = pduLen + communityLen;
				// Build buffer
				result = new ByteBuffer(packetLen + 32);
				if (result == null)
				{
					throw new OutOfMemoryException();
				}
				// 0x30 is the ASN.1 SEQUENCE tag that wraps the whole message.
				result.AppendToBuffer(0x30);
				SNMPUtility.AppendEncodedLen(ref result, packetLen);
				this._versionTLV.AppendEncodedData(ref result);
				this._communityTLV.AppendEncodedData(ref result);
				this._pdu.AppendEncodedData(ref result);
			}

			return result;
		}

		/// <summary>
		/// Digest length in bytes written into the auth-params field: 24 for SHA256, 48 for SHA512,
		/// and 12 for every other auth type.
		/// </summary>
		private static int GetBufferSize(SNMPAuth authType)
		{
			switch (authType)
			{
				case SNMPAuth.SHA256:
					return 24;
				case SNMPAuth.SHA512:
					return 48;
				default:
					return 12;
			}
		}

		/// <summary>
		/// Checks that the field at packetFieldPosition is an OCTET STRING (tag 0x4) whose one-byte
		/// length equals bufferSize. Both reads advance packetFieldPosition through the ref, so on
		/// success it points at the first content byte where the digest goes.
		/// </summary>
		private static bool ShouldWriteDigestToPacket(ref ByteBuffer bufPkt, ref int packetFieldPosition, int bufferSize)
		{
			// packetFieldPosition must be > 0 and at a valid Buffer position, and next comes actual byte buffer
			if (packetFieldPosition != 0 && packetFieldPosition + bufferSize < bufPkt.BufferSize && bufPkt.Buffer[packetFieldPosition++] == 0x4)
			{
				if (bufPkt.Buffer[packetFieldPosition++] == bufferSize)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes the first GetBufferSize(authType) bytes of the digest over the auth-params
		/// content of an encoded v3 packet. Any failure to locate or copy the field returns false
		/// instead of throwing.
		/// </summary>
		internal static bool WriteAuthDigestToPacket(ref ByteBuffer bufPkt, ByteBuffer bufDigest, SNMPAuth authType)
		{
			if (bufPkt == null)
				throw new ArgumentNullException("bufPkt");
			if (bufDigest == null)
				throw new ArgumentNullException("bufDigest");
			if (bufDigest.DataSize < 12)
				throw new ArgumentException("Digest must be 12 bytes long!");
			if (bufPkt.DataSize == 0)
				throw new ArgumentException("Incoming packet is empty!");

			try
			{
				int bufferSize = GetBufferSize(authType);
				// Returns 0 when the field cannot be located; ShouldWriteDigestToPacket rejects
				// position 0.
				int packetFieldPosition = FindV3PacketField(bufPkt, V3FieldEnum.feAuthParams);

				if (ShouldWriteDigestToPacket(ref bufPkt, ref packetFieldPosition, bufferSize))
				{
					// Do Block Copy
					System.Buffer.BlockCopy(bufDigest.Buffer, 0, bufPkt.Buffer, packetFieldPosition, bufferSize);
					return true;
				}
			}
			catch (Exception)
			{
				// Ignore Packet Field can't be found, or digest can not be copied, no need to log
			}
			return false;
		}

		/// <summary>
		/// Wraps the v3 parse so any exception becomes false, with the raw packet dumped to the
		/// error log.
		/// </summary>
		internal bool DecodeV3()
		{
			try
			{
				return this.DecodeV3_Internal();
			}
			catch (Exception e)
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", "Request::DecodeV3 got a bad packet (Exception) " + e.Message + " - Packet bytes follow:");
					SNMPLog.LogMessage("Error", SNMPUtility.OutputBuffer(this._buffer));
				}
			}
			return false;
		}

		/// <summary>
		/// Parses a v3 reply field by field, verifies the digest when the reply's auth flag is set,
		/// decrypts the scoped PDU when its privacy flag is set, and then advances the session
		/// discovery state using the engine boots and time from the reply. Fields are read in wire
		/// order, so the sequence of SetContentsFromBuffer calls must match the packet layout.
		/// </summary>
		private bool DecodeV3_Internal()
		{
			if (this._buffer == null)
				throw new InvalidOperationException("Internal buffer cannot be null");
			ByteBuffer buf = this._buffer;
			buf.CurrentPos = 0;
			int size = buf.DataSize;
			if (buf[buf.CurrentPos++] != 0x30)
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "DecodeV3() invalid packet format!");
				return false;
			}
			// LenFromBytes reads the outer length and moves CurrentPos past it; a length longer
			// than the bytes remaining means a truncated packet.
			int Len = SNMPUtility.LenFromBytes(ref buf);
			if (Len > (size - buf.CurrentPos))
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "DecodeV3 Error: Encoded len is greater than actual data size");
				return false;
			}
			this._versionTLV.SetContentsFromBuffer(ref buf);
			// SkipSequence steps past only a sequence tag and length, entering the header sequence
			// so its fields can be read in turn.
			SNMPUtility.SkipSequence(ref buf);
			this._v3Fields.MsgID.SetContentsFromBuffer(ref buf);
			this._v3Fields.MaxSize.SetContentsFromBuffer(ref buf);
			this._v3Fields.Flags.SetContentsFromBuffer(ref buf);
			this._v3Fields.SecurityModel.SetContentsFromBuffer(ref buf);
			// Two skips enter the security-parameters octet string and the sequence inside it.
			SNMPUtility.SkipSequence(ref buf);
			SNMPUtility.SkipSequence(ref buf);
			this._v3Fields.SecParms.AuthEngineID.SetContentsFromBuffer(ref buf);
			this._v3Fields.SecParms.AuthEngineBoots.SetContentsFromBuffer(ref buf);
			this._v3Fields.SecParms.AuthEngineTime.SetContentsFromBuffer(ref buf);
			this._v3Fields.SecParms.UserName.SetContentsFromBuffer(ref buf);
			this._v3Fields.SecParms.AuthParams.SetContentsFromBuffer(ref buf);
			// The message flags are the first byte of the Flags octet string; an empty field
			// counts as no auth and no privacy.
			byte Flags = 0;
			if (this._v3Fields.Flags.DataBuffer.DataSize > 0)
				Flags = this._v3Fields.Flags.DataBuffer[0];
			// VerifyAuthParams works on a copy of the whole packet, so CurrentPos in buf is not
			// disturbed by the check.
			if ((Flags & AUTH_BIT) != 0)
			{
				// check auth params
				if (VerifyAuthParams(buf) == false)
				{
					if (SNMPLog.IsLogEnabled("Error"))
						SNMPLog.LogMessage("Error", "DecodeV3 Error, AuthParams are not correct");
					return false;
				}
			}
			this._v3Fields.SecParms.PrivacyParams.SetContentsFromBuffer(ref buf);
			// Position where the scoped PDU starts; DecryptPDU moves CurrentPos and writes
			// plaintext into the buffer from the encrypted field's offset, so parsing resumes here
			// over the decrypted bytes.
			int privatePosition = buf.CurrentPos;
			if ((Flags & PRIV_BIT) != 0)
			{
				// decrypt the pdu
				if (this.DecryptPDU(buf) == false)
				{
					this.Error = 31219;
					return false;
				}
			}
			buf.CurrentPos = privatePosition;
			SNMPUtility.SkipSequence(ref buf);
			this._v3Fields.ContextEngineID.SetContentsFromBuffer(ref buf);
			this._v3Fields.ContextName.SetContentsFromBuffer(ref buf);
			// The PDU must be parsed before the unauthenticated-reply test because
			// CheckForSNMPv3Error scans its varbinds.
			this.PDU.SetContentsFromBuffer(ref buf);
			// Once a session with authentication is established, an unauthenticated reply is
			// accepted only when it carries a report.
			if ((Flags & AUTH_BIT) == 0 && ((byte)this._session.Flags & AUTH_BIT) != 0 && this._session.State == SNMPv3SessionState.DiscoveryComplete && !this.CheckForSNMPv3Error())
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "DecodeV3 Error, reply is not authenticated");
				this.Error = 31211;
				return false;
			}
			// Empty boots or time fields leave 0, which Init and DiscoveryComplete treat as no
			// time information.
			uint AuthEngineTime = 0;
			uint AuthEngineBoots = 0;
			if (this._v3Fields.SecParms.AuthEngineTime.StringValue.Length > 0)
				AuthEngineTime = (uint)this._v3Fields.SecParms.AuthEngineTime.NumberValue;
			if (this._v3Fields.SecParms.AuthEngineBoots.StringValue.Length > 0)
				AuthEngineBoots = (uint)this._v3Fields.SecParms.AuthEngineBoots.NumberValue;
			// Dispatches on the session state; any other state accepts the reply without further
			// session changes.
			if (this._session.State == SNMPv3SessionState.Uninitialized)
				return this.Init(AuthEngineTime, AuthEngineBoots);
			if (this._session.State == SNMPv3SessionState.Init2)
				return this.Init2(AuthEngineTime, AuthEngineBoots);
			if (this._session.State == SNMPv3SessionState.DiscoveryComplete)
				return this.DiscoveryComplete(AuthEngineTime, AuthEngineBoots);
			return true;
		}

		/// <summary>
		/// Handles the reply to the first discovery request: records the agent's engine ID and
		/// takes the context engine ID from the same reply. Without an engine ID, discovery fails
		/// and CheckForSNMPv3Error fills Error from any report varbind.
		/// </summary>
		private bool Init(uint authEngineTime, uint authEngineBoots)
		{
			// if not set, we have to send a blank request to complete discovery
			if (this._v3Fields.SecParms.AuthEngineID.HexValue.Length > 0)
			{
				this._session.SNMPEngineID = this._v3Fields.SecParms.AuthEngineID.HexValue;
				this._session.ContextEngineID = this._v3Fields.ContextEngineID.HexValue;
			}
			else
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "DecodeV3 Error: Packet did not contain EngineID");
				this._session.State = SNMPv3SessionState.DiscoveryFailed;
				this.CheckForSNMPv3Error();
				return false;
			}
			// With authentication, boots and time of 0/0 mean the agent has not supplied time yet,
			// so one more round (Init2) is needed. Otherwise time is synchronised now and
			// LocalTime is stamped so SessionToV3Fields can advance EngineTime later.
			if (((byte)this._session.Flags & AUTH_BIT) != 0)
			{
				this._v3Fields.SecParms.AuthEngineBoots.NumberValue = this._session.EngineBoots = authEngineBoots;
				this._v3Fields.SecParms.AuthEngineTime.NumberValue = this._session.EngineTime = authEngineTime;

				if (authEngineBoots == 0 && authEngineTime == 0)
				{
					this._session.State = SNMPv3SessionState.Init2;
				}
				else
				{
					this._session.State = SNMPv3SessionState.DiscoveryComplete;
					// The varbinds returned by discovery are dropped so they are not taken as the
					// caller's results.
					this.PDU.ClearVarBinds();
					this._session.LocalTime = Request.GetLocalSeconds();
				}
			}
			else
			{
				this._session.State = SNMPv3SessionState.DiscoveryComplete;
				this.PDU.ClearVarBinds();
			}
			return true;
		}

		/// <summary>
		/// Second discovery round, used after the agent returned zero boots and time. Any report
		/// varbind fails discovery; otherwise the session completes and takes the agent's time
		/// values for authenticated sessions.
		/// </summary>
		private bool Init2(uint authEngineTime, uint authEngineBoots)
		{
			//Check for error
			//if there is an error, fail discovery
			if (this.CheckForSNMPv3Error())
			{
				this._session.State = SNMPv3SessionState.DiscoveryFailed;
				return false;
			}
			this._session.State = SNMPv3SessionState.DiscoveryComplete;
			this.PDU.ClearVarBinds();
			if (((byte)this._session.Flags & AUTH_BIT) != 0)
			{
				this._session.LocalTime = Request.GetLocalSeconds();
				this._session.EngineBoots = authEngineBoots;
				this._session.EngineTime = authEngineTime;
			}
			return true;
		}

		/// <summary>
		/// Handles a reply while the session is DiscoveryComplete. A reply with no time
		/// information, or one carrying a report varbind, marks discovery as failed.
		/// </summary>
		private bool DiscoveryComplete(uint authEngineTime, uint authEngineBoots)
		{
			if (authEngineTime == 0 && authEngineBoots == 0)
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "DecodeV3 Error: State Init2 and did not get time sync info!");
				this._session.State = SNMPv3SessionState.DiscoveryFailed;
				this.CheckForSNMPv3Error();
				return false;
			}
			if (this.CheckForSNMPv3Error())
			{
				// Error was 31214, and bootstrapping was complete, establishing a session -- means that the username was
				// Incorrect, so discovery has to start over
				// The call to CheckForSNMPv3Error would have populated Error and ExtraError
				// This error occurs later on in the bootstrap process if the username is incorrect. The SNMP agent doesn't figure it out
				// until the last part of the handshake -- Normally you get 31215 for any kind of session errors
				this._session.State = SNMPv3SessionState.DiscoveryFailed;
				return false;
			}
			// Caches the key-extension algorithm and privacy type under the engine ID once the
			// session works, so later key extension for that engine can reuse them.
			KeyExtensionHelper.SaveAlgorithmToCache(this._session.SNMPEngineID, this._session.ExtensionAlgorithm, this._session.PrivType);
			// Re-synchronises engine boots and time from each good authenticated reply, keeping
			// outgoing time values inside the agent's window.
			if (((byte)this._session.Flags & AUTH_BIT) != 0)
			{
				this._session.LocalTime = Request.GetLocalSeconds();
				this._session.EngineBoots = authEngineBoots;
				this._session.EngineTime = authEngineTime;
			}
			return true;
		}

		/// <summary>
		/// Scans the PDU varbinds for known report OIDs and maps the first match to an error code,
		/// then stops. One OID counts only while the session is DiscoveryComplete. The result is
		/// also true when Error was already non-zero before the call.
		/// </summary>
		private bool CheckForSNMPv3Error()
        {
            for (int i = 0; i < this._pdu.VarBinds.Count; i++)
            {
                VarBind b = this._pdu.VarBinds[i];

                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.1.0") == 0)
                {
                    this.Error = 31214;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.2.0") == 0 && this._session.State == SNMPv3SessionState.DiscoveryComplete)
                {
                    this.Error = 31215;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.3.0") == 0)
                {
                    this.Error = 31216;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.4.0") == 0)
                {
                    this.Error = 31217;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.5.0") == 0)
                {
                    this.Error = 31218;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.6.3.15.1.1.6.0") == 0)
                {
                    this.Error = 31219;
                    break;
                }
                if (b.Object.StringValue.CompareTo("1.3.6.1.2.1.11.6.0") == 0)
                {
                    this.Error = 31033;
                    break;
                }
            }
            return this.Error != 0;

        }

		internal bool TestV3Decode(byte[] buffer, SNMPAuth authType, string authPwd, SNMPEncryption encType, string EncPwd)
		{
			return true;
		}

		/// <summary>
		/// Checks a received digest: locates the auth-params field in a copy of the packet, saves
		/// its bytes, zeroes them in the copy, recomputes the HMAC with the session key, and
		/// compares the two. Every failure sets Error 31211, except a missing field, which sets
		/// 31020.
		/// </summary>
		internal bool VerifyAuthParams(ByteBuffer bufIn)
		{
			if (bufIn == null)
				throw new ArgumentNullException();

			ByteBuffer bufInCopy = new ByteBuffer(bufIn);
			// Position of the auth-params tag byte; 0 means the packet structure could not be
			// walked.
			int packetFieldPosition = Request.FindV3PacketField(bufInCopy, V3FieldEnum.feAuthParams);
			if (packetFieldPosition == 0)
			{
				this.Error = 31020;
				return false;
			}
			// Skips the tag byte; LenFromBytes then reads the length and moves packetFieldPosition
			// to the first content byte.
			packetFieldPosition += 1;
			int skip = 0;
			int len = SNMPUtility.LenFromBytes(ref bufInCopy, ref packetFieldPosition, ref skip);
			// The received length must equal the digest size for the session's auth type, e.g. 12
			// bytes by default, and must fit inside the packet.
			if (len != GetBufferSize(this._session.AuthType) || packetFieldPosition < 0 || packetFieldPosition + len > bufInCopy.DataSize)
			{
				this.Error = 31211;
				return false;
			}
			ByteBuffer bufAuthParamsBytes = new ByteBuffer(len);
			bufAuthParamsBytes.CopyIntoBuffer(bufInCopy.Buffer, packetFieldPosition, len);
			// Zeroes the field in the copy so the recomputed digest is calculated over the same
			// bytes the sender hashed.
			Array.Copy(new byte[len], 0, bufInCopy.Buffer, packetFieldPosition, len);

			ByteBuffer bufDigest = null;
			bufDigest = CreateAuthDigest(bufInCopy, this._session.AuthKey, this._session.AuthType);
			if (bufDigest == null || bufDigest.DataSize == 0 || bufDigest.DataSize < len || bufAuthParamsBytes.DataSize < len)
			{
				this.Error = 31211;
				return false;
			}
			if (SNMPUtility.CompareBuffers(bufDigest.Buffer, bufAuthParamsBytes.Buffer, len) != 0)
			{
				this.Error = 31211;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Computes an HMAC of the whole buffer with the key given as a hex string. A key of 15
		/// bytes or fewer produces no HMAC call, and the empty ByteBuffer is returned, which
		/// callers treat as failure.
		/// </summary>
		internal static ByteBuffer CreateAuthDigest(ByteBuffer buffer, string hexString, SNMPAuth authType)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (hexString == null)
				throw new ArgumentNullException("hexString");
			if (buffer.DataSize == 0)
				throw new ArgumentException("buffer.DataSize == 0");
			if (hexString.Length == 0)
				throw new ArgumentException("hexString.Length == 0");

			ByteBuffer keyBuffer, digest = new ByteBuffer();
			keyBuffer = SNMPUtility.HexStringToByteBuffer(hexString);
			if (keyBuffer.DataSize > 15)
			{
				SNMPEncryption.HMAC(out digest, buffer, keyBuffer, authType);
			}
			return digest;
		}

		/// <summary>
		/// Lays out a v3 message. Lengths are summed from the inside out: scoped PDU contents, its
		/// sequence header, security parameters, then the four header fields, the header sequence
		/// header, the version, and finally the outer sequence header. Bytes are then appended from
		/// the outside in using those totals.
		/// </summary>
		private ByteBuffer EncodeV3()
		{
			int start = 0;
			int encodedPduLen = 0;
			ByteBuffer result = null;
			int ScopedPDUExLen = 0;
			int pktValueFieldPos = 0;

			//Create  fields if they do not exist
			if (this._v3Fields == null)
			{
				this._v3Fields = new CVersion3Fields();
			}
			//Convert the session to v3 fields
			if (this.SessionToV3Fields() == false)
				return null;
			// The message ID equals RequestID, the same value placed in the PDU.
			this._v3Fields.MsgID.NumberValue = this.RequestID;
			encodedPduLen = this.PDU.EncodePDU();
			encodedPduLen += this._v3Fields.ContextName.EncodeTLV();
			encodedPduLen += this._v3Fields.ContextEngineID.EncodeTLV();
			// Saved as the content length for the scoped PDU sequence header written later.
			ScopedPDUExLen = encodedPduLen;
			// Adds one tag byte plus the length-field size; e.g. if BytesToEncodeLen returns 1 for
			// 40 content bytes, the scoped PDU takes 42.
			encodedPduLen += 1 + SNMPUtility.BytesToEncodeLen(encodedPduLen);
			encodedPduLen += this._v3Fields.SecParms.Encode();
			// Marks the running total before the header fields so that pktValueFieldPos becomes
			// just their combined size.
			start = encodedPduLen;
			encodedPduLen += this._v3Fields.SecurityModel.EncodeTLV();
			encodedPduLen += this._v3Fields.Flags.EncodeTLV();
			encodedPduLen += this._v3Fields.MaxSize.EncodeTLV();
			encodedPduLen += this._v3Fields.MsgID.EncodeTLV();
			pktValueFieldPos = encodedPduLen - start;
			encodedPduLen += 1 + SNMPUtility.BytesToEncodeLen(pktValueFieldPos);
			this._versionTLV.SetValueAndType(this.Version.ToString(), SNMPValueType.ASN_INTEGER);
			encodedPduLen += this._versionTLV.EncodeTLV();
			// Everything counted so far is the content of the outer sequence, so this is its
			// length value.
			start = encodedPduLen;
			encodedPduLen += 1 + SNMPUtility.BytesToEncodeLen(encodedPduLen);
			// Sized exactly to the computed total, so the appends below must match the counting
			// order.
			result = new ByteBuffer(encodedPduLen);
			result.AppendToBuffer(0x30);
			SNMPUtility.AppendEncodedLen(ref result, start);
			this._versionTLV.AppendEncodedData(ref result);
			// Header sequence: message ID, max size, flags and security model, written in that
			// order.
			result.AppendToBuffer(0x30);
			SNMPUtility.AppendEncodedLen(ref result, pktValueFieldPos);
			this._v3Fields.MsgID.AppendEncodedData(ref result);
			this._v3Fields.MaxSize.AppendEncodedData(ref result);
			this._v3Fields.Flags.AppendEncodedData(ref result);
			this._v3Fields.SecurityModel.AppendEncodedData(ref result);
			this._v3Fields.SecParms.AppendEncodedData(ref result);
			// Scoped PDU sequence: context engine ID, context name, then the PDU itself.
			result.AppendToBuffer(0x30);
			SNMPUtility.AppendEncodedLen(ref result, ScopedPDUExLen);
			this._v3Fields.ContextEngineID.AppendEncodedData(ref result);
			this._v3Fields.ContextName.AppendEncodedData(ref result);
			this.PDU.AppendEncodedData(ref result);

			return result;
		}

		/// <summary>
		/// Parses a v1/v2c reply from _buffer into Version, Community and PDU. Fields are read only
		/// when the declared length fits in the remaining data; otherwise the method still returns
		/// true with nothing read.
		/// </summary>
		internal bool Decode()
		{
			try
			{
				if (this._buffer == null)
				{
					if (SNMPLog.IsLogEnabled("Error"))
						SNMPLog.LogMessage("Error", "Request::Decode() buffer is null!");
					return false;
				}
				this._buffer.CurrentPos = 0;
				if (this._buffer[this._buffer.CurrentPos++] != 0x30)
				{
					if (SNMPLog.IsLogEnabled("Error"))
					{
						SNMPLog.LogMessage("Error", "Request::Decode got a bad packet (no SEQ) - Packet bytes follow:");
						SNMPLog.LogMessage("Error", SNMPUtility.OutputBuffer(this._buffer));
					}
					return false;
				}
				int Len = SNMPUtility.LenFromBytes(ref this._buffer);
				if (this._buffer.RemainingDataSize >= Len)
				{
					this._versionTLV.SetContentsFromBuffer(ref this._buffer);
					this.Version = (int)this._versionTLV.NumberValue;
					this._communityTLV.SetContentsFromBuffer(ref this._buffer);
					this.Community = this._communityTLV.StringValue;
					this.PDU.SetContentsFromBuffer(ref this._buffer);
				}
			}
			catch (Exception e)
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					if (SNMPLog.IsLogEnabled("Error"))
					{
						SNMPLog.LogMessage("Error", "Request::Decode got a bad packet (Exception) " + e.Message + " - Packet bytes follow:");
					}
					SNMPLog.LogMessage("Error", SNMPUtility.OutputBuffer(this._buffer));
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces every setting still equal to its RequestNotSets sentinel with the matching
		/// RequestDefaults value, leaving values the caller set untouched.
		/// </summary>
		static internal void FillDefaultFields(Request r)
		{
			//Make sure minimum parameters are set, otherwise set to default values
			if (r.Version == RequestNotSets.Version)
				r.Version = RequestDefaults.Version;
			if (r.Port == RequestNotSets.Port)
				r.Port = RequestDefaults.Port;
			if (r.TrapTargetPort == RequestNotSets.TrapTargetPort)
				r.TrapTargetPort = RequestDefaults.TrapTargetPort;
			if (r.SendingPort == RequestNotSets.SendingPort)
				r.SendingPort = RequestDefaults.SendingPort;
			if (r.Timeout == RequestNotSets.Timeout)
				r.Timeout = RequestDefaults.Timeout;
			if (r.Retries == RequestNotSets.Retries)
				r.Retries = RequestDefaults.Retries;
			if (r.AppReqType == RequestNotSets.QueryType)
				r.AppReqType = RequestDefaults.QueryType;
			if (r.Version == RequestNotSets.Version)
				r.Version = RequestDefaults.Version;
			if (r.MaxReps == RequestNotSets.MaxReps)
				r.MaxReps = RequestDefaults.MaxReps;
			if (r.NonRepeaters == RequestNotSets.NonRepeaters)
				r.NonRepeaters = RequestDefaults.NonRepeaters;
		}

		/// <summary>
		/// Merges another request into this one, copying only the values that differ from their
		/// not-set sentinels, empty strings, nulls or zero. Exceptions are logged and swallowed, so
		/// a failure can leave the merge partly done.
		/// </summary>
		internal void FillNonDefaultFields(Request req)
		{
			if (req == null)
				throw new ArgumentNullException();
			try
			{
				//Assign only fields that are set
				if (req.Retries != RequestNotSets.Retries)
					this.Retries = req.Retries;
				if (req.NonRepeaters != RequestNotSets.NonRepeaters)
					this.NonRepeaters = req.NonRepeaters;
				if (req.MaxReps != RequestNotSets.MaxReps)
					this.MaxReps = req.MaxReps;
				if (req.Error != 0)
					this.Error = req.Error;
				if (req.IP != null)
					this.IP = req.IP;
				if (req.Port != RequestNotSets.Port)
					this.Port = req.Port;
				if (req.Timeout != RequestNotSets.Timeout)
					this.Timeout = req.Timeout;
				if (req.SendingPort != RequestNotSets.SendingPort)
					this.SendingPort = req.SendingPort;
				if (req.WalkOID.Length > 0)
					this.WalkOID = req.WalkOID;
				if (req.AppReqType != RequestNotSets.QueryType)
					this.AppReqType = req.AppReqType;
				if (req.NodeId.Length > 0)
					this.NodeId = req.NodeId;
				if (req.Community.Length > 0)
					this.Community = req.Community;
				if (req.Version != RequestNotSets.Version)
					this.Version = req.Version;
				// The PDU is replaced by a copy only when the other request carries varbinds, so
				// an empty PDU never overwrites existing ones.
				if (req.PDU.VarBinds.Count > 0)
					this._pdu = new PDU(req.PDU);
				if (req.UserObject != null)
					this.UserObject = req.UserObject;
				if (req.ReplyDelegate != null)
					this.ReplyDelegate = req.ReplyDelegate;
				if (req.ReplyInterface != null)
					this.ReplyInterface = req.ReplyInterface;
				//can't change Session after the request for the discovery session has gone out
				if (this._session == null && req._session != null)
					this._session = req._session;
			}
			catch (Exception e)
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "Error setting default fields, " + e.Message);
			}
		}

		/// <summary>
		/// Returns a string of '0' characters two hex digits per digest byte: 48 for SHA256, 96 for
		/// SHA512, 24 otherwise, matching GetBufferSize. This reserves the auth-params field that
		/// Encode later overwrites with the digest.
		/// </summary>
		private string GetAuthHexValue()
		{
			int length;
			switch (this.Session.AuthType)
			{
				case SNMPAuth.SHA256:
					length = 48;
					break;
				case SNMPAuth.SHA512:
					length = 96;
					break;
				default:
					length = 24;
					break;
			}
			return new string('0', length);
		}

		/// <summary>
		/// Copies the session into the v3 header fields before encoding. It derives the security
		/// level, engine IDs, context name, message flags, localized keys, the privacy IV and the
		/// engine boots/time. It returns false with Error set when a needed password is empty or
		/// key derivation yields nothing.
		/// </summary>
		public bool SessionToV3Fields()
		{
			if (this._session == null)
			{
				this._session = new CSession();
			}
			if (this._v3Fields == null)
			{
				this._v3Fields = new CVersion3Fields();
			}
			// Set up the flags for the header
			this._session.Flags = SNMPv3SecurityOption.noAuthNoPriv;
			// Privacy is considered only when authentication is configured; with no auth type the
			// level stays noAuthNoPriv.
			if (this._session.AuthType != SNMPAuth.NoAuth)
			{
				if (this._session.PrivType != SNMPPriv.NoPriv)
					this._session.Flags = SNMPv3SecurityOption.authPriv;
				else
					this._session.Flags = SNMPv3SecurityOption.authNoPriv;
			}

			// username, engine id's
			if (this._session.SNMPEngineID.Length > 0)
			{
				this._v3Fields.SecParms.AuthEngineID.HexValue = this._session.SNMPEngineID;
				this._v3Fields.SecParms.AuthEngineID.StringValue = "";
			}
			// The context engine ID falls back to the authoritative engine ID when the session has
			// none of its own.
			if (this._session.ContextEngineID.Length > 0)
			{
				this._v3Fields.ContextEngineID.HexValue = this._session.ContextEngineID;
				this._v3Fields.ContextEngineID.StringValue = "";
			}
			else if (this._session.SNMPEngineID.Length > 0)
			{
				this._v3Fields.ContextEngineID.HexValue = this._session.SNMPEngineID;
				this._v3Fields.ContextEngineID.StringValue = "";
			}

			this._v3Fields.ContextName.StringValue = this._session.ContextName;
			this._v3Fields.Flags.StringValue = "";
			this._v3Fields.SecParms.AuthParams.StringValue = "";

			// Setup the flags -- main reportable flag
			byte flags = REPORTABLE_BIT;

			// auth, privacy?
			if (((byte)this._session.Flags & AUTH_BIT) != 0)
			{
				// Before discovery, the message carries only the reportable flag and no keys,
				// because keys are localized with the engine ID that discovery supplies.
				if (this._session.State != SNMPv3SessionState.Uninitialized)
				{
					flags = (byte)(REPORTABLE_BIT | AUTH_BIT);
					// generate the auth key....
					if (this._session.AuthKey.Length < 16)
					{
						// A stored key of fewer than 16 characters is regenerated from the
						// password and engine ID.
						if (this._session.AuthPwd.Length > 0)
						{
							this._session.AuthKey = SNMPUtility.PasswordToLocalizedKey(this._session.AuthPwd, this._session.AuthType, this._session.SNMPEngineID, false);
							if (this._session.AuthKey.Length == 0)
							{
								this.Error = 31224;
								return false;
							}
						}
						else
						{
							this.Error = 31209;
							return false;
						}
					}
					// The encryption key and IV are set up only in Init2 or DiscoveryComplete, the
					// same states in which Encode calls EncryptPDU.
					if (((byte)this._session.Flags & PRIV_BIT) != 0)
					{
						//Only set the encr key after discovery, seems to cause problems when previously set
						if (this._session.State == SNMPv3SessionState.DiscoveryComplete || this._session.State == SNMPv3SessionState.Init2)
						{
							flags = (byte)(REPORTABLE_BIT | AUTH_BIT | PRIV_BIT);
							if (this._session.EncKey.Length < 16)
							{
								if (this._session.EncPwd.Length > 0)
								{
									// The privacy key is localized with the auth hash type, then
									// extended to the length the privacy algorithm needs using an
									// algorithm chosen per engine ID and privacy type.
									string localizedKey = SNMPUtility.PasswordToLocalizedKey(this._session.EncPwd, this._session.AuthType, this._session.SNMPEngineID, false);
									this._session.ExtensionAlgorithm = KeyExtensionHelper.GetExtensionAlgorithm(this._session.SNMPEngineID, this._session.PrivType);
									this._session.EncKey = KeyExtensionHelper.ExtendKey(localizedKey, this._session.SNMPEngineID, this._session.ExtensionAlgorithm, this._session.AuthType);

									if (this._session.EncKey.Length == 0)
									{
										this.Error = 31224;
										return false;
									}
								}
								else
								{
									this.Error = 31210;
									return false;
								}
							}
							// A fresh random value of DES_KEYLEN bytes is placed in the privacy
							// parameters for each message; BuildIV combines it into the actual IV.
							ByteBuffer IV;
							SNMPEncryption.RNG(out IV, SNMPEncryption.DES_KEYLEN);
							this._v3Fields.SecParms.PrivacyParams.StringValue = "";
							this._v3Fields.SecParms.PrivacyParams.HexValue = SNMPUtility.ByteBufferToHexString(IV);
						}
					}
					this._v3Fields.SecParms.AuthParams.HexValue = this.GetAuthHexValue();
				}
				// Advances the engine time by the seconds elapsed since LocalTime; e.g. EngineTime
				// 500, LocalTime 1000, now 1030 gives EngineTime 530 and LocalTime 1030.
				uint seconds = Request.GetLocalSeconds();
				// Advances the agent's engine time by the seconds elapsed since LocalTime was
				// last captured, then moves LocalTime forward to now.
				this._session.EngineTime += seconds - this._session.LocalTime;
				this._session.LocalTime = seconds;
				this._v3Fields.SecParms.AuthEngineBoots.StringValue = this._session.EngineBoots.ToString();
				this._v3Fields.SecParms.AuthEngineTime.StringValue = this._session.EngineTime.ToString();
			}

			// Flags are written as two hex digits; e.g. reportable, auth and privacy combine to
			// 0x07, giving "07".
			this._v3Fields.Flags.HexValue = flags.ToString("x2");
			// On initial request, the username is NOT filled in.
			if (this._session.State != SNMPv3SessionState.Uninitialized)
				this._v3Fields.SecParms.UserName.StringValue = this._session.UserName;
			else
				this._v3Fields.SecParms.UserName.StringValue = string.Empty;
			return true;
		}

		/// <summary>
		/// Walks an encoded v3 message from its start and returns the offset of the requested
		/// field's tag, skipping each earlier field in order. Sequence and octet-string wrappers
		/// are entered rather than skipped. It returns 0 on a bad outer tag, an oversized length or
		/// any exception, and restores CurrentPos on success.
		/// </summary>
		static private int FindV3PacketField(ByteBuffer buf, V3FieldEnum pktField)
		{
			int retVal = 0, temp = buf.CurrentPos;
			buf.CurrentPos = 0;
			int length, Cnt;
			try
			{
				retVal = 0;
				if (buf[buf.CurrentPos++] != 0x30)
				{
					return 0;
				}
				// length is the absolute end offset of the outer sequence, used to stop the walk
				// early.
				length = SNMPUtility.LenFromBytes(ref buf) + buf.CurrentPos;
				if (length > buf.GetDataSize())
				{
					return 0;
				}
				// The loop relies on V3FieldEnum listing fields in wire order, starting from
				// feVersion.
				for (Cnt = (int)V3FieldEnum.feVersion; Cnt < (int)pktField; Cnt++)
				{
					if (buf.CurrentPos > length)
					{
						break;
					}
					switch (Cnt)
					{
						case (int)V3FieldEnum.feHeaderSeq:
						case (int)V3FieldEnum.feSecParmOctets:
						case (int)V3FieldEnum.feSecParmSeq:
							SNMPUtility.SkipSequence(ref buf);
							break;
						default:
							SNMPUtility.SkipTLV(ref buf);
							break;
					}
				}
			}
			catch (Exception)
			{
				return 0;
			}

			retVal = buf.CurrentPos;
			buf.CurrentPos = temp;
			return retVal;
		}

		/// <summary>
		/// Decrypts the scoped PDU of a received packet in place. It finds the encrypted octet
		/// string, builds the IV for the session's privacy type, and copies the plaintext back into
		/// b starting at that field's offset. Errors set 31212 when the privacy parameters are too
		/// short and 31213 when decryption fails.
		/// </summary>
		private bool DecryptPDU(ByteBuffer b)
		{
			if (b == null)
				throw new ArgumentNullException("Internal buffer is null");
			if (this._session == null)
				throw new InvalidOperationException("session is NULL!");

			int packetFieldPosition = Request.FindV3PacketField(b, V3FieldEnum.feScopedPDUSeq);
			if (packetFieldPosition == 0)
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage("Error", "Unable to find the Encrypted PDU section in packet!");
				return false;
			}

			ByteBuffer bufKeyBytes = SNMPUtility.HexStringToByteBuffer(this._session.EncKey);
			// The privacy parameters must hold at least DES_KEYLEN bytes, because BuildIV reads
			// that many.
			if (this._v3Fields.SecParms.PrivacyParams.DataBuffer.DataSize < SNMPEncryption.DES_KEYLEN)
			{
				this.Error = 31212;
				return false;
			}

			TLV encryptedResponse = new TLV();
			b.CurrentPos = packetFieldPosition;
			encryptedResponse.SetContentsFromBuffer(ref b);
			ByteBuffer decryptedBuffer = null;
			// The byte count copied back is the ciphertext length, so plaintext overwrites at most
			// that many bytes.
			int toWriteLength = encryptedResponse.DataBuffer.DataSize;
			if (this._session.PrivType == SNMPPriv.DES)
			{
				// DES works on 8-byte blocks, so ciphertext that is not a multiple of 8 is
				// rejected before decrypting.
				if (encryptedResponse.DataBuffer.DataSize % 8 != 0)
				{
					this.Error = 31213;
					return false;
				}

				ByteBuffer bufIV = this.BuildIV(SNMPPriv.DES, bufKeyBytes);

				if (!SNMPEncryption.DES56(out decryptedBuffer, encryptedResponse.DataBuffer, bufIV, bufKeyBytes, false))
				{
					if (SNMPLog.IsLogEnabled("Error"))
						SNMPLog.LogMessage("Error", "Error decrypting DES blob.");
					this.Error = 31213;
					return false;
				}
			}
			else if (this._session.PrivType == SNMPPriv.AES || this._session.PrivType == SNMPPriv.AES192 || this._session.PrivType == SNMPPriv.AES256)
			{
				ByteBuffer bufIV = this.BuildIV(SNMPPriv.AES, null);
				if (!SNMPEncryption.AES(out decryptedBuffer, encryptedResponse.DataBuffer, bufIV, bufKeyBytes, false, this._session.PrivType))
				{
					if (SNMPLog.IsLogEnabled("Error"))
						SNMPLog.LogMessage("Error", "Error decrypting AES blob.");
					this.Error = 31213;
					return false;
				}
			}

			Array.Copy(decryptedBuffer.Buffer, 0, b.Buffer, packetFieldPosition, toWriteLength);
			return true;
		}

		/// <summary>
		/// Replaces everything from the scoped PDU to the end of the packet with an OCTET STRING
		/// holding its ciphertext, then rewrites the outer sequence length. It returns true even
		/// when no scoped PDU is found.
		/// </summary>
		private bool EncryptPDU(ref ByteBuffer bufIn)
		{
			int scopedPduIndex = Request.FindV3PacketField(bufIn, V3FieldEnum.feScopedPDUSeq);
			ByteBuffer bufKeyBytes = null;
			ByteBuffer bufInEncoded = null;
			if (scopedPduIndex > 0)
			{
				bufIn.CurrentPos = scopedPduIndex;
				// Copies the plaintext scoped PDU out before the buffer is truncated and
				// overwritten.
				ByteBuffer dataBuffer = new ByteBuffer(bufIn.RemainingDataSize);
				dataBuffer.CopyIntoBuffer(bufIn.Buffer, bufIn.CurrentPos, bufIn.RemainingDataSize);
				if (this._session.EncKey.Length > 0)
				{
					bufKeyBytes = SNMPUtility.HexStringToByteBuffer(this._session.EncKey);
				}
				if (this._session.PrivType == SNMPPriv.DES && bufKeyBytes != null)
				{
					ByteBuffer bufIV;
					bufIV = this.BuildIV(SNMPPriv.DES, bufKeyBytes);
					if (!SNMPEncryption.DES56(out bufInEncoded, dataBuffer, bufIV, bufKeyBytes, true))
					{
						if (SNMPLog.IsLogEnabled("Error"))
							SNMPLog.LogMessage("Error", "Unable to encrypt PDU with DES");
						this.Error = 31224;
						return false;
					}
				}
				else if (this._session.PrivType == SNMPPriv.AES || this._session.PrivType == SNMPPriv.AES192 || this._session.PrivType == SNMPPriv.AES256)
				{
					ByteBuffer bufIV;
					bufIV = this.BuildIV(SNMPPriv.AES, null);
					if (!SNMPEncryption.AES(out bufInEncoded, dataBuffer, bufIV, bufKeyBytes, true, this._session.PrivType))
					{
						if (SNMPLog.IsLogEnabled("Error"))
							SNMPLog.LogMessage("Error", "Unable to encrypt PDU with AES");
						this.Error = 31224;
						return false;
					}
				}
				TLV encryptedResponse = new TLV();
				encryptedResponse.SetDataBufferAndEncode(bufInEncoded, SNMPValueTypeASN.ASN_OCTETSTRING);
				// Truncating DataSize to the scoped PDU offset drops the plaintext, so the
				// encrypted TLV is appended in its place.
				bufIn.DataSize = scopedPduIndex;
				encryptedResponse.AppendEncodedData(ref bufIn);

				bufIn.CurrentPos = 1;
				int skip = 0;
				// Reads the existing outer length starting at offset 1, just after the 0x30 tag;
				// skip then gives the size of that length field.
				SNMPUtility.LenFromBytes(ref bufIn, ref bufIn.CurrentPos, ref skip);

				// Here we add enough space to the beginning of the packet to add an extra byte for the length, if necessary
				if (SNMPUtility.BytesToEncodeLen(bufIn.DataSize - 1 + skip) > skip)
				{
					// When the new length needs more bytes than the old field, the old tag and
					// length are trimmed and a freshly encoded length and tag are prefixed.
					bufIn.TrimData(1 + skip, false);
					byte[] lenBytes = SNMPUtility.EncodeLen(bufIn.DataSize);
					if (lenBytes != null)
					{
						bufIn.PrefixToBuffer(lenBytes, lenBytes.Length);
						bufIn.PrefixToBuffer(0x30);
					}
				}
				else
				{
					// Otherwise the new length is written over the existing length bytes just
					// after the tag.
					ByteBuffer lenBytes = new ByteBuffer(SNMPUtility.EncodeLen(bufIn.DataSize - (1 + skip)));
					Array.Copy(lenBytes.Buffer, 0, bufIn.Buffer, 1, lenBytes.DataSize);
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the cipher IV from the current v3 fields. AES uses a 16-byte IV: engine boots
		/// right-aligned in bytes 0–3, engine time right-aligned in bytes 4–7, and the 8
		/// privacy-parameter bytes in 8–15. DES XORs the privacy parameters with key bytes 8
		/// onward. Any other case returns an empty buffer.
		/// </summary>
		internal ByteBuffer BuildIV(SNMPPriv privType, ByteBuffer bufPrivKey)
		{
			ByteBuffer bufIV = new ByteBuffer();
			if (privType == SNMPPriv.AES || privType == SNMPPriv.AES192 || privType == SNMPPriv.AES256)
			{
				bufIV = new ByteBuffer(SNMPEncryption.AES_BLOCKLEN);
				ByteBuffer bootsBuffer = this._v3Fields.SecParms.AuthEngineBoots.DataBuffer;
				int length = bootsBuffer.DataSize;
				// Right-aligns the big-endian integer; e.g. boots encoded in one byte lands at
				// offset 3.
				int offset = 4 - Math.Min(length, 4);
				Array.Copy(bootsBuffer.Buffer, 0, bufIV.Buffer, offset, length);
				ByteBuffer timeBuffer = this._v3Fields.SecParms.AuthEngineTime.DataBuffer;
				length = timeBuffer.DataSize;
				offset = 8 - Math.Min(length, 4);
				Array.Copy(timeBuffer.Buffer, 0, bufIV.Buffer, offset, length);
				Array.Copy(this._v3Fields.SecParms.PrivacyParams.DataBuffer.Buffer, 0, bufIV.Buffer, 8, 8);
				bufIV.DataSize = SNMPEncryption.AES_BLOCKLEN;
			}
			else if (privType == SNMPPriv.DES && bufPrivKey != null)
			{
				ByteBuffer privacyParamsBytes = this._v3Fields.SecParms.PrivacyParams.DataBuffer;
				bufIV = new ByteBuffer(SNMPEncryption.DES_KEYLEN);
				for (int i = 0; i < SNMPEncryption.DES_KEYLEN; i++)
				{
					bufIV[i] = (byte)(privacyParamsBytes[i] ^ bufPrivKey[i + 8]);
				}
			}
			return bufIV;
		}

		/// <summary>
		/// Sets the PDU type from AppReqType. A walk becomes GetNext and records the first varbind
		/// OID as the walk root; a trap redirects Port to TrapTargetPort; discovery forces version
		/// 3, a Get PDU and the Init session state.
		/// </summary>
		internal bool SetRequestByte()
		{
			bool result = true;

			switch (this.AppReqType)
			{
				case SNMPQueryType.Get:
					this.PDU.Type = SNMPPDUType.Get;
					break;
				case SNMPQueryType.GetNext:
					this.PDU.Type = SNMPPDUType.GetNext;
					break;
				case SNMPQueryType.Walk:
					if (this.PDU.VarBinds.Count > 1)
					{
						this.Error = 31207;
						result = false;
					}
					this.WalkOID = this.PDU.VarBinds[0].Object.StringValue;
					this.PDU.Type = SNMPPDUType.GetNext;
					break;
				case SNMPQueryType.Set:
					this.PDU.Type = SNMPPDUType.Set;
					break;
				case SNMPQueryType.GetBulk:
					this.PDU.Type = SNMPPDUType.GetBulk;
					break;
				case SNMPQueryType.Trap:
					this.PDU.Type = SNMPPDUType.Trap;
					this.Port = this.TrapTargetPort;
					break;
				case SNMPQueryType.Discovery:
					//for discovery:
					//  Finalize request (Set Session to Version 3)
					//  Send a blank varbind with type GET
					this.Version = 3;
					this.PDU.Type = SNMPPDUType.Get;
					if (this.Session == null)
					{
						this.Error = 31208;
						result = false;
					}
					this.Session.State = SNMPv3SessionState.Init;
					break;
			}

			return result;
		}

		/// <summary>
		/// Message-flag bits that are ORed into the v3 flags byte and tested against the session's
		/// security option cast to byte.
		/// </summary>
		static internal byte AUTH_BIT = 0x1;
		static internal byte PRIV_BIT = 0x2;
		static internal byte REPORTABLE_BIT = 0x4;

		/// <summary>
		/// Current UTC time as whole seconds since 1970, truncated to uint, used as the local clock
		/// for engine-time tracking.
		/// </summary>
		private static uint GetLocalSeconds()
		{
			return (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}
}
