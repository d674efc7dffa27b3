/*
 * Plain holder for one SNMPv3 session: user name, keys, passwords, engine and context IDs, engine
 * and local times, boot count, security flags, session state and the chosen algorithms. The
 * default constructor sets every string to empty and picks noAuthNoPriv, MD5, DES and no key
 * extension. The times, the boot count and State keep their type defaults. The copy constructor
 * copies every property, and CV3SessionHandle uses it to give each copied handle its own session
 * object.
 */
using System;

namespace ValteMex.Net.SNMP
{
	internal class CSession
	{
		// Public Properties
		#region { Public Properties Region }

		public string UserName { get; set; }

		public string AuthKey { get; set; }

		public string AuthPwd { get; set; }

		public string EncKey { get; set; }

		public string EncPwd { get; set; }

		public string SNMPEngineID { get; set; }

		public string ContextEngineID { get; set; }

		public string ContextName { get; set; }

		public uint EngineTime { get; set; }

		public uint LocalTime { get; set; }

		public uint EngineBoots { get; set; }

		public SNMPv3SecurityOption Flags { get; set; }

		public SNMPv3SessionState State { get; set; }

		public SNMPAuth AuthType { get; set; }

		public SNMPPriv PrivType { get; set; }
		public SNMPv3KeyExtensionAlgorithm ExtensionAlgorithm { get; set; }
		#endregion

		// empty constructor
		public CSession()
		{
			this.UserName = "";
			this.AuthKey = "";
			this.AuthPwd = "";
			this.EncKey = "";
			this.EncPwd = "";
			this.SNMPEngineID = "";
			this.ContextEngineID = "";
			this.ContextName = "";
			this.Flags = SNMPv3SecurityOption.noAuthNoPriv;
			this.AuthType = SNMPAuth.MD5;
			this.PrivType = SNMPPriv.DES;
			// KeyExtensionHelper uses a non-None default only for AES192 and AES256.
			ExtensionAlgorithm = SNMPv3KeyExtensionAlgorithm.None;
		}

		// copy constructor
		public CSession(CSession ses)
		{
			this.UserName = ses.UserName;
			this.AuthKey = ses.AuthKey;
			this.AuthPwd = ses.AuthPwd;
			this.EncKey = ses.EncKey;
			this.EncPwd = ses.EncPwd;
			this.ContextName = ses.ContextName;
			this.SNMPEngineID = ses.SNMPEngineID;
			this.ContextEngineID = ses.ContextEngineID;
			this.EngineTime = ses.EngineTime;
			this.LocalTime = ses.LocalTime;
			this.EngineBoots = ses.EngineBoots;
			this.Flags = ses.Flags;
			this.State = ses.State;
			this.AuthType = ses.AuthType;
			this.PrivType = ses.PrivType;
			ExtensionAlgorithm = ses.ExtensionAlgorithm;
		}

		// DataToString
		public override string ToString()
		{
			// The text shows the user, the context, both algorithm types, both passwords and both
			// keys, but not the engine IDs, times or flags.
			return ( "\r\nUser: '" + this.UserName + "' Context: '" + this.ContextName +
					 "'\r\nAuthType: '" + this.AuthType.ToString() +
					 "'\r\nAuthPwd: '" + this.AuthPwd + "' AuthKey: '" + this.AuthKey +
					 "'\r\nEncType: '" + this.PrivType.ToString() +
					 "'\r\nEncPwd: '" + this.EncPwd + "' EncKey: '" + this.EncKey + "'" );
		}
	}
}
