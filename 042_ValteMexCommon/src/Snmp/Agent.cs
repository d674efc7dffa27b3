/*
 * Sends SNMP requests to one target device and turns the replies into Response objects. An Agent
 * holds the settings for one target, with defaults set in the constructor. Send copies those
 * settings and each requested OID into a library request object, and adds the v3 session fields
 * only when Version is 3. The query runs on one static snmp object shared by every Agent.
 * DetermSNMPErrorType then turns a nonzero error number into an exception, and EnumerateOIDs walks
 * the reply so that each entry becomes an Instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

using ValteMex.Logging;

using ValteMex.Orion.Common;

using DA = SNMPV7Lib;

namespace ValteMex.Common.Snmp
{
	public class Agent
	{
		static readonly Log log = new Log();
		static Thread s_controlThread = null;
		/// <summary>
		/// This is created by the field initializer, which the language runs before the static
		/// constructor body, so RegString is set on the object that every later Send uses.
		/// </summary>
		static DA.ISNMP snmp = new DA.SNMPClass();

		IPAddress m_IPAddress;
		int m_Port;
		string m_Community;
		short m_Version;
		short m_Retries;
		TimeSpan m_Timeout;
		int m_NonRepeaters;
		int m_MaxReps;
		bool m_Multithreaded;
		SecurityType m_SecurityType;
		AuthType m_AuthType;
		string m_AuthPassword;
		string m_AuthKey;
		PrivacyType m_PrivacyType;
		string m_PrivacyKey;
		string m_PrivacyPassword;
		string m_UserName;
		string m_Context;

		/// <summary>
		/// Runs once per process, before any Agent is constructed, so the registration string is in
		/// place before the first query.
		/// </summary>
		static Agent()
		{
			snmp.RegString = "{00000000-0000-0000-0000-000000000000}";
		}
		/// <summary>
		/// Defaults are port 161, version 2, two retries, a 2-second timeout and no v3 security.
		/// The user name, keys, passwords and context stay null until they are set.
		/// </summary>
		public Agent( IPAddress ipAddress, string community )
		{
			m_IPAddress = ipAddress;
			m_Port = 161;
			m_Community = community;
			m_Version = 2;
			m_Retries = 2;
			m_Timeout = TimeSpan.FromSeconds( 2 );
			m_NonRepeaters = 0;
			m_MaxReps = 0;
			m_Multithreaded = false;
			m_SecurityType = SecurityType.noAuthNoPriv;
			m_PrivacyType = PrivacyType.Priv_None;
			m_AuthType = AuthType.Auth_None;
		}

		public IPAddress IPAddress
		{
			get { return m_IPAddress; }
			set { m_IPAddress = value; }
		}

		public int Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}

		public string Community
		{
			get { return m_Community; }
			set { m_Community = value; }
		}

		/// <summary>
		/// Send passes this value straight to the request. Only the value 3 changes what Send does,
		/// by adding the v3 session fields.
		/// </summary>
		public short Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}

		public short Retries
		{
			get { return m_Retries; }
			set { m_Retries = value; }
		}

		public TimeSpan Timeout
		{
			get { return m_Timeout; }
			set { m_Timeout = value; }
		}

		public int NonRepeaters
		{
			get { return m_NonRepeaters; }
			set { m_NonRepeaters = value; }
		}

		public int MaxReps
		{
			get { return m_MaxReps; }
			set { m_MaxReps = value; }
		}

		public bool Multithreaded
		{
			get { return m_Multithreaded; }
			set { m_Multithreaded = value; }
		}

		public SecurityType SecurityType
		{
			get { return m_SecurityType; }
			set { m_SecurityType = value; }
		}

		public AuthType AuthType
		{
			get { return m_AuthType; }
			set { m_AuthType = value; }
		}

		public string AuthKey
		{
			get { return m_AuthKey; }
			set { m_AuthKey = value; }
		}
		public string AuthPassword
		{
			get { return m_AuthPassword; }
			set { m_AuthPassword = value; }
		}
		public PrivacyType PrivacyType
		{
			get { return m_PrivacyType; }
			set { m_PrivacyType = value; }
		}
		public string PrivacyPassword
		{
			get { return m_PrivacyPassword; }
			set { m_PrivacyPassword = value; }
		}
		public string PrivacyKey
		{
			get { return m_PrivacyKey; }
			set { m_PrivacyKey = value; }
		}
		public string UserName
		{
			get { return m_UserName; }
			set { m_UserName = value; }
		}
		public string Context
		{
			get { return m_Context; }
			set { m_Context = value; }
		}

		/// <summary>
		/// Throws ArgumentNullException for a null request or a null IPAddress. Errors from the
		/// query surface as exceptions, so a partly filled Response is never returned.
		/// </summary>
		public Response Send( Request request )
		{
			if ( request == null )
			{
				throw new ArgumentNullException( "request" );
			}
			if ( this.IPAddress == null )
			{
				throw new ArgumentNullException( "this.IPAddress" );
			}
			if ( s_controlThread == null )
			{
				s_controlThread = Thread.CurrentThread;
			}
			DA.SNMPRequest r = new DA.SNMPRequestClass();
			r.IPAddress = IPAddress.ToString();
			r.TargetPort = Port;
			r.Community = Community;
			r.SNMPVersion = Version;
			r.Retries = Retries;
			// The cast truncates fractional milliseconds. For example, 2.0007 seconds gives 2000.7
			// ms, which is sent as 2000.
			r.Timeout = ( int ) Timeout.TotalMilliseconds;
			r.NonRepeaters = NonRepeaters;
			r.MaxReps = MaxReps;
			r.QueryType = request.RequestType;
			r.Multithreaded = Multithreaded;
			// For any other version, the user name, keys and context set on the Agent are not
			// copied into the request.
			if ( Version == 3 )
			{
				r.SessionHandle.Username = UserName;
				r.SessionHandle.SecurityFlag = SecurityType;
				r.SessionHandle.AuthType = AuthType;
				r.SessionHandle.AuthKey = AuthKey;
				r.SessionHandle.AuthPassword = AuthPassword;
				r.SessionHandle.PrivacyType = PrivacyType;
				r.SessionHandle.PrivacyKey = PrivacyKey;
				r.SessionHandle.PrivacyPassword = PrivacyPassword;
				r.SessionHandle.ContextName = Context;
			}
			StringBuilder sb;
			// The request text is built only when debug logging is on, so the string work is
			// skipped otherwise.
			if ( log.IsDebugEnabled )
			{
				sb = new StringBuilder();
				sb.AppendFormat( "SNMP Request - {0} - {1}:",
					IPAddress, request.RequestType );
				foreach ( Instance instance in request.OIDs )
				{
					sb.AppendFormat( "\n\t{0}", instance );
				}
				log.Debug( sb );
			}
			// OIDs are added in the order the request lists them. Byte arrays go through the hex
			// path, and every other value goes through ToString.
			foreach ( Instance instance in request.OIDs )
			{
				if ( instance.Value is byte[] )
				{
					// DA.OIDClass.Add does not work with byte array but OIDClass.HexValue does...
					DA.OID o = new DA.OIDClass();
					o.OID = instance.OID;
					o.ValueType = ( short ) ValueType.OctetString;
					byte[] bytes = ( byte[] ) instance.Value;
					// Two hex characters are reserved per byte. For example, the bytes 0x0A and
					// 0xFF give "0AFF", because X2 writes uppercase, zero-padded pairs.
					StringBuilder hex = new StringBuilder( bytes.Length * 2 );
					foreach ( byte b in bytes )
					{
						hex.Append( b.ToString( "X2" ) );
					}
					o.HexValue = hex.ToString();
					r.OIDs.AddOID( o );
				}
				else
				{
					string value;
					// A null value is sent as an empty string, still tagged with the instance's
					// own ValueType.
					if ( instance.Value == null )
					{
						value = string.Empty;
					}
					else
					{
						value = instance.Value.ToString();
					}
					r.OIDs.Add( instance.OID, value, instance.ValueType );
				}
			}
			// The query runs on one static COM instance shared by every Agent, and the result is
			// read back from snmp.Response afterwards, so the query and the read are done under
			// one lock on that instance.
			Response response = new Response();
			lock ( snmp )
			{
				snmp.Query( r, false );
				// This is checked right after Query and inside the lock, so the error number
				// belongs to this query. If it throws, the lock is released and no reply entries
				// are read.
				DetermSNMPErrorType();
				foreach ( DA.OID oid in EnumerateOIDs( snmp.Response.OIDs ) )
				{
					Instance instance = new Instance();
					instance.OID = oid.OID;
					instance.Value = oid.Value;
					// The library's numeric type code is cast directly to ValueType, so the two
					// numberings must agree. The OctetString cast above relies on the same mapping
					// in the other direction.
					instance.ValueType = ( ValueType ) oid.ValueType;
					response.OIDs.Add( instance );
				}
			}
			if ( log.IsDebugEnabled )
			{
				sb = new StringBuilder();
				sb.Append( "SNMP Response:" );
				foreach ( Instance instance in response.OIDs )
				{
					sb.AppendFormat( "\n\t{0}", instance );
				}
				log.Debug( sb );
			}
			return response;
		}
		/// <summary>
		/// Reads the error number from the shared response, so it must run under the same lock as
		/// the query that produced it. Zero returns normally. The listed codes become a
		/// TimeoutException or an SWSmtpException with a fixed message.
		/// </summary>
		static void DetermSNMPErrorType()
		{
			int errorNumber = snmp.Response.ErrorNumber;
			if ( errorNumber != 0 )
			{
				switch ( errorNumber )
				{
					case 0x7940:
						throw new TimeoutException( "ERROR_TIMEOUT" );
					case 0x7929:
						throw new SWSmtpException( "Not Writable" );
					case 0x79e9:
						throw new SWSmtpException( "SNMP Version 3 Authorization Requested, but no/short AuthKey is set." );
					case 0x79ea:
						throw new SWSmtpException( "SNMP Version 3 Encryption Requested, but no/short Encryption Key is set" );
					case 0x79f3:
						throw new SWSmtpException( "SNMPv3 - Decryption Error" );
					case 0x79ef:
						throw new SWSmtpException( "SNMPv3 - Not in Time Windows - The agent determined that the packet's timeliness was not within the threshold.  Do another discovery to re-synchronize." );
					case 0x79f1:
						throw new SWSmtpException( "SNMPv3 - Unknown EngineID" );
					case 0x79ee:
						throw new SWSmtpException( "SNMPv3 - Unsupported Security Level - Either the requested MIB is not readable for this username, or this username requires a higher level of authentication / encryption." );
					case 0x79f2:
						throw new SWSmtpException( "SNMPv3 - Wrong Digests - The authentication digest did not match to the expected result, possible incorrect key/password." );
					case 0x79f0:
						throw new SWSmtpException( "SNMPv3 - Unknown UserName" );
				}
				// This is reached only for a nonzero code that no case matches, because every case
				// throws. The library's own ErrorDescription becomes the message.
				throw new Exception( snmp.Response.ErrorDescription );
			}
		}
		/// <summary>
		/// Turns the collection's zero-based Count and Item access into an IEnumerable, reading
		/// Count again on each step. It is lazy, so it has to be enumerated while the lock is still
		/// held, as Send does.
		/// </summary>
		static IEnumerable<DA.OID> EnumerateOIDs( DA.OIDs oids )
		{
			for ( int index = 0; index < oids.Count; index++ )
			{
				yield return oids.Item( index );
			}
		}
	}
}
