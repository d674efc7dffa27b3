using System;

namespace ValteMex.Net.SNMP
{
	// Public session object
	/// <summary>
	/// This class is used for managing the data needed for SNMPv3 sessions across the
	/// different request types and protocol primitives
	/// </summary>
	public class CV3SessionHandle
	{
		// Private Members
		#region { Private Members Region }

		private CSession m_Session;
		#endregion

		public override string ToString()
		{
			if( m_Session != null )
			{
				return( m_Session.ToString() );
			}
			return( string.Empty );
		}

		// checkSession
		private void checkSession()
		{
			if( m_Session == null )
			{
				throw new InvalidOperationException( "internal session object was null" );
			}
		}

		// checkAll
		private void checkAll()
		{
			checkSession();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CV3SessionHandle()
		{
			// Starts with the CSession defaults: no authentication and no privacy.
			m_Session = new CSession();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="sh"></param>
		public CV3SessionHandle(CV3SessionHandle sh)
		{
			// Throws NullReferenceException when sh itself is null, before this check is reached.
			if( sh.m_Session == null )
			{
				throw new InvalidOperationException( "Incoming Session holder was null" );
			}
			// Deep-copies the session, so edits on the copy do not reach the original handle.
			m_Session = new CSession( sh.m_Session );
		}

		// Public Properties
		#region { Public Properties Region }

		/// <summary>
		/// Generated for each SNMP request, this key combines the pass phrase with credentials from the
		/// SNMP agent for embedding within the message.
		/// </summary>
		public string AuthKey
		{
			get
			{
				checkAll();
				return( m_Session.AuthKey );
			}
			set
			{
				checkAll();
				m_Session.AuthKey = value;
			}
		}

		/// <summary>
		/// The type of encoding that is to be used for embedding the private encoding key in SNMP
		/// v3 messages.
		/// <note>
		/// Valid options are :
		/// <list type="bullet">
		/// <item>SNMPAuth.None</item>
		/// <item>SNMPAuth.MD5</item>
		/// <item>SNMPAuth.SHA1</item>
		/// <item>SNMPAuth.SHA256</item>
		/// <item>SNMPAuth.SHA512</item>
		/// </list>
		/// </note>
		/// </summary>
		public SNMPAuth AuthType
		{
			get
			{
				checkAll();
				return( m_Session.AuthType );
			}
			set
			{
				checkAll();
				m_Session.AuthType = value;
			}
		}

		/// <summary>
		/// Generated for each SNMP request, this key combines the pass phrase with credentials from the
		/// SNMP agent for embedding within the message.
		/// </summary>
		public string PrivacyKey
		{
			get
			{
				checkAll();
				return( m_Session.EncKey );
			}
			set
			{
				checkAll();
				m_Session.EncKey = value;
			}
		}

		/// <summary>
		/// This ID is negotiated between the client and SNMP agent and identifies their relationship
		/// for each session. This ID is used to generate keys for private communication between the
		/// client and SNMP agent.
		/// </summary>
		public string EngineID
		{
			// EngineID, ContextEngineID, the engine time fields and SessionState are read-only
			// here and are changed only through the internal session.
			get
			{
				checkAll();
				return( m_Session.SNMPEngineID );
			}
		}

		/// <summary>
		/// Represents the sub entity within the SNMP agent for which the request pertains.
		/// </summary>
		public string ContextEngineID
		{
			get
			{
				checkAll();
				return( m_Session.ContextEngineID );
			}
		}

		/// <summary>
		/// Represents the subset of managed objects within the SNMP agent that represent the
		/// sub entity on which the request pertains.
		/// </summary>
		public string ContextName
		{
			get
			{
				checkAll();
				return( m_Session.ContextName );
			}
			set
			{
				checkAll();
				m_Session.ContextName = value;
			}
		}

		/// <summary>
		/// This value is negotiated between the client and the agent the first time and exchange
		/// between the endpoints. This value indicates how long the engineID will be valid and
		/// the remote agent is "up" and available.
		/// </summary>
		public uint EngineTime
		{
			get
			{
				checkAll();
				return( m_Session.EngineTime );
			}
		}

		/// <summary>
		/// This value indicates how many times the remote agent was started up since the session
		/// was first initiated.
		/// </summary>
		public uint EngineBoots
		{
			get
			{
				checkAll();
				return( m_Session.EngineBoots );
			}
		}

		/// <summary>
		/// Indicates the time period since the current engine boot cycle. This time together with
		/// the EngineBoots is compared with the EngineTime which is kept on the remote SNMP agent
		/// for valid session management.
		/// </summary>
		public uint LocalTime
		{
			get
			{
				checkAll();
				return( m_Session.LocalTime );
			}
		}

		/// <summary>
		/// Indicates the current state of the SNMP session.
		/// <note>
		/// This state is used internally by the manager to determine whether a discovery op
		/// is needed to negotiate the engineID and engineTime on the remote server.
		/// </note>
		/// </summary>
		public SNMPv3SessionState SessionState
		{
			get
			{
				checkAll();
				return( m_Session.State );
			}
		}

		/// <summary>
		/// Username is exchanged between SNMP clients and SNMP remote agent for validation against
		/// the remote agent's user database.
		/// </summary>
		public string Username
		{
			get
			{
				checkAll();
				return( m_Session.UserName );
			}
			set
			{
				checkAll();
				m_Session.UserName = value;
			}
		}

		/// <summary>
		/// The flag sets the type of encryption and authentication that should be used during the session
		/// with the remote SNMP agent.
		/// <note>
		/// Valid options for this flag are:
		/// <list type="bullet">
		/// <item>SNMPv3SecurityOption.noAuthNoPriv</item>
		/// <item>SNMPv3SecurityOption.authNoPriv</item>
		/// <item>SNMPv3SecurityOption.authPriv</item>
		/// </list>
		/// </note>
		/// </summary>
		public SNMPv3SecurityOption SecurityFlag
		{
			get
			{
				checkAll();
				return( m_Session.Flags );
			}
			set
			{
				checkAll();
				m_Session.Flags = value;
			}
		}

		/// <summary>
		/// A pass phrase that allows SNMPv3 clients and agents to validate one another by using a common mechanism
		/// on each side to create derived keys from a salt value. This password is not sent on the wire, only
		/// the keys and salt values to be used are exchanged between the endpoints.
		/// </summary>
		public string AuthPassword
		{
			get
			{
				checkAll();
				return( m_Session.AuthPwd );
			}
			set
			{
				checkAll();
				m_Session.AuthPwd = value;
			}
		}

		/// <summary>
		/// A pass phrase that allows SNMPv3 clients and agents to encrypt and decrypt packets sent
		/// between each other by using a common mechanism on each side to create derived keys from
		/// a salt value. This password is not sent on the wire, only the keys and salt values to be
		/// used are exchanged between the endpoints.
		/// </summary>
		public string PrivacyPassword
		{
			get
			{
				checkAll();
				return( m_Session.EncPwd );
			}
			set
			{
				checkAll();
				m_Session.EncPwd = value;
			}
		}

		/// <summary>
		/// The type of encoding that is to be used for encrypting and decrypting private communication.
		/// <note>
		/// Valid options are :
		/// <list type="bullet">
		/// <item>SNMPPriv.None</item>
		/// <item>SNMPPriv.DES</item>
		/// <item>SNMPPriv.AES128</item>
		/// <item>SNMPPriv.AES192</item>
		/// <item>SNMPPriv.AES256</item>
		/// </list>
		/// </note>
		/// </summary>
		public SNMPPriv PrivacyType
		{
			get
			{
				checkAll();
				return( m_Session.PrivType );
			}
			set
			{
				checkAll();
				m_Session.PrivType = value;
			}
		}

		/// <summary>
		/// The type of encoding that is to be used for encrypting and decrypting private communication.
		/// <note>
		/// Valid options are :
		/// <list type="bullet">
		/// <item>SNMPPriv.None</item>
		/// <item>SNMPPriv.DES</item>
		/// <item>SNMPPriv.AES128</item>
		/// <item>SNMPPriv.AES192</item>
		/// <item>SNMPPriv.AES256</item>
		/// </list>
		/// </note>
		/// </summary>
		public SNMPPriv EncryptionType
		{
			// EncryptionType, EncryptionPassword and EncryptionKey are aliases that read and write
			// the same fields as PrivacyType, PrivacyPassword and PrivacyKey.
			get
			{
				checkAll();
				return (m_Session.PrivType);
			}
			set
			{
				checkAll();
				m_Session.PrivType = value;
			}
		}

		/// <summary>
		/// A pass phrase that allows SNMPv3 clients and agents to encrypt and decrypt packets sent
		/// between each other by using a common mechanism on each side to create derived keys from
		/// a salt value. This password is not sent on the wire, only the keys and salt values to be
		/// used are exchanged between the endpoints.
		/// </summary>
		public string EncryptionPassword
		{
			get
			{
				checkAll();
				return (m_Session.EncPwd);
			}
			set
			{
				checkAll();
				m_Session.EncPwd = value;
			}
		}

		/// <summary>
		/// Generated for each SNMP request, this key combines the pass phrase with credentials from the
		/// SNMP agent for embedding within the message.
		/// </summary>
		public string EncryptionKey
		{
			get
			{
				checkAll();
				return (m_Session.EncKey);
			}
			set
			{
				checkAll();
				m_Session.EncKey = value;
			}
		}
		#endregion

		// Internal Methods
		#region { Internal Methods Region }

		// SetInternalSession() - Sets internal session
		internal void SetInternalSession(CSession session)
		{
			// The check runs on the old session, so a handle whose session is already null cannot
			// be given a new one; passing null here makes every later accessor throw.
			checkAll();
			m_Session = session;
		}

		// GetInternalSession() - Gets internal session
		internal CSession GetInternalSession()
		{
			checkAll();

			// Returns the live object, not a copy, so callers share its state with this handle.
			return( m_Session );
		}
		#endregion
	}
}
