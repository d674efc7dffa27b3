using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// SNMP credentials of a node as the node model carries them: the community string for SNMPv1
	/// and v2c, or the SNMPv3 user, context, authentication and privacy settings.
	/// CredentialHelper converts them to the shared credential models.
	/// </summary>
	[Serializable]
	[DataContract(Name = "SnmpCredentials", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class SnmpCredentials
	{
		[DataMember]
		public string CredentialName { get; set; }

		[DataMember]
		public string CommunityString { get; set; }

		[DataMember]
		public string SNMPv3UserName { get; set; }

		[DataMember]
		public string SnmpV3Context { get; set; }

		[DataMember]
		public SNMPv3AuthType SNMPv3AuthType { get; set; }

		[DataMember]
		public string SNMPv3AuthPassword { get; set; }

		[DataMember]
		public bool SNMPV3AuthKeyIsPwd { get; set; }

		[DataMember]
		public SNMPv3PrivacyType SNMPv3PrivacyType { get; set; }

		[DataMember]
		public string SNMPv3PrivacyPassword { get; set; }

		[DataMember]
		public bool SNMPV3PrivKeyIsPwd { get; set; }

		/// <summary>
		/// The node model of an SNMP entry: for SNMPv3 the entry's name is the credential name and
		/// its methods map to the v3 types; for v1 and v2c the name is the community string.
		/// </summary>
		public static SnmpCredentials CreateSnmpCredentials(SnmpEntry entry)
		{
			if (entry == null)
				throw new ArgumentNullException(nameof(entry));

			if (entry.Version != SNMPVersion.SNMP3)
				return new SnmpCredentials { CommunityString = entry.Name };

			var credentials = new SnmpCredentials
			{
				CredentialName = entry.Name,
				SNMPv3UserName = entry.UserName,
				SnmpV3Context = entry.Context,
				SNMPv3AuthPassword = entry.AuthPassword,
				SNMPV3AuthKeyIsPwd = entry.AuthIsKey,
				SNMPv3PrivacyPassword = entry.PrivPassword,
				SNMPV3PrivKeyIsPwd = entry.PrivIsKey
			};

			switch (entry.AuthMethod)
			{
				case SnmpAuthMethod.MD5: credentials.SNMPv3AuthType = SNMPv3AuthType.MD5; break;
				case SnmpAuthMethod.SHA: credentials.SNMPv3AuthType = SNMPv3AuthType.SHA1; break;
				case SnmpAuthMethod.SHA256: credentials.SNMPv3AuthType = SNMPv3AuthType.SHA256; break;
				case SnmpAuthMethod.SHA512: credentials.SNMPv3AuthType = SNMPv3AuthType.SHA512; break;
				default: credentials.SNMPv3AuthType = SNMPv3AuthType.None; break;
			}

			switch (entry.PrivMethod)
			{
				case SnmpPrivMethod.DES: credentials.SNMPv3PrivacyType = SNMPv3PrivacyType.DES56; break;
				case SnmpPrivMethod.AES: credentials.SNMPv3PrivacyType = SNMPv3PrivacyType.AES128; break;
				case SnmpPrivMethod.AES192: credentials.SNMPv3PrivacyType = SNMPv3PrivacyType.AES192; break;
				case SnmpPrivMethod.AES256: credentials.SNMPv3PrivacyType = SNMPv3PrivacyType.AES256; break;
				default: credentials.SNMPv3PrivacyType = SNMPv3PrivacyType.None; break;
			}

			return credentials;
		}
	}
}
