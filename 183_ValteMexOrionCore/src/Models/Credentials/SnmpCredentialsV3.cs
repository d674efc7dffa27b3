using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
	/// <summary>
	/// Represents SNMPv3 credential.
	/// </summary>
	[Serializable]
	[DataContract(Name = "SnmpCredentialsV3", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class SnmpCredentialsV3 : SnmpCredentials
	{
		/// <summary>
		/// Backing field that the AuthenticationLevel getter writes to and returns.
		/// </summary>
		private SnmpAuthenticationLevel authenticationLevel;

		/// <summary>
		/// Credentials used as a parameter for the InsertSnmpV3 function, if user doesn't have access
		/// to his SNMPv3 credentials.
		/// </summary>
		public static SnmpCredentialsV3 Empty => new SnmpCredentialsV3();
	    
	    /// <summary>
		/// Initializes a new instance of the <see cref="SnmpCredentialsV3" /> class.
		/// </summary>
		public SnmpCredentialsV3()
		{
			// Every string starts empty and both types start at None, so a new instance reads as
			// NoAuthNoPriv.
			Name = string.Empty;
			UserName = string.Empty;
			Context = string.Empty;
			PrivacyType = SNMPv3PrivacyType.None;
			AuthenticationType = SNMPv3AuthType.None;
			AuthenticationPassword = string.Empty;
			PrivacyPassword = string.Empty;
			PrivacyKeyIsPassword = false;
			AuthenticationKeyIsPassword = false;
		}

        public SnmpCredentialsV3(SnmpCredentialsV3 src)
        {
            // Copies the base fields, then each v3 field one by one; a field added to this class
            // must also be added here or copies will drop it.
            CopyFrom(src);
            UserName = src.UserName;
            Context = src.Context;
            PrivacyType = src.PrivacyType;
            AuthenticationType = src.AuthenticationType;
            AuthenticationPassword = src.AuthenticationPassword;
            PrivacyPassword = src.PrivacyPassword;
            PrivacyKeyIsPassword = src.PrivacyKeyIsPassword;
            AuthenticationKeyIsPassword = src.AuthenticationKeyIsPassword;
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [DataMember]
		[CredentialProperty]
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the context of the credentials.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public string Context { get; set; }

		/// <summary>
		/// Gets or sets the security type of the community string.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public SNMPv3PrivacyType PrivacyType { get; set; }

		/// <summary>
		/// Gets or sets the authentication type.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public SNMPv3AuthType AuthenticationType { get; set; }

		/// <summary>
		/// Gets or sets the privacy password.
		/// </summary>
		[DataMember]
		[CredentialProperty(Encrypted = true)]
		public string PrivacyPassword { get; set; }

		/// <summary>
		/// Gets or sets the authentication password.
		/// </summary>
		[DataMember]
		[CredentialProperty(Encrypted = true)]
		public string AuthenticationPassword { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether SNMPv3 privacy key is a password.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public bool PrivacyKeyIsPassword { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether SNMPv3 authentication key is a password.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public bool AuthenticationKeyIsPassword { get; set; }
			    
	    /// <summary>
	    /// Reports SNMP3 so callers can branch on version without a type check.
	    /// </summary>
	    public override SNMPVersion Version => SNMPVersion.SNMP3;

	    /// <summary>
		/// Gets the level of authentication.
		/// </summary> 
		public SnmpAuthenticationLevel AuthenticationLevel
		{
			get
			{
                // The level is derived from the two type fields each time it is read, for example
                // MD5 with privacy None gives AuthNoPriv.
                if (AuthenticationType == SNMPv3AuthType.None)
				{
					if (PrivacyType == SNMPv3PrivacyType.None)
						authenticationLevel = SnmpAuthenticationLevel.NoAuthNoPriv;
				}
				else
				{
					// With authentication set, any privacy type other than None gives AuthPriv.
					if (PrivacyType == SNMPv3PrivacyType.None)
						authenticationLevel = SnmpAuthenticationLevel.AuthNoPriv;
					else
						authenticationLevel = SnmpAuthenticationLevel.AuthPriv;
				}

				return authenticationLevel;
			}
		}
	    
	    /// <summary>
	    /// Filters credentials by values of its properties
	    /// </summary>
	    /// <param name="otherCredential">Reference credential to match</param>
	    /// <returns>Returns true if credentials match.</returns>
	    public override bool Match(Credential otherCredential)
	    {
	        // A null reference never matches.
	        if (otherCredential == null) return false;
	        var otherSnmpV3Credentials = otherCredential as SnmpCredentialsV3;
	        // Only another v3 credential can match.
	        if (otherSnmpV3Credentials == null) return false;
	        // Every field, including both passwords, must be equal, so two entries with the same
	        // user name but different secrets do not match. String comparisons are ordinal and
	        // case-sensitive.
	        return
	            string.Equals(Name, otherSnmpV3Credentials.Name)
	            && string.Equals(UserName, otherSnmpV3Credentials.UserName)
	            && string.Equals(Context, otherSnmpV3Credentials.Context)
	            && PrivacyType == otherSnmpV3Credentials.PrivacyType
	            && AuthenticationType == otherSnmpV3Credentials.AuthenticationType
	            && string.Equals(AuthenticationPassword, otherSnmpV3Credentials.AuthenticationPassword)
	            && string.Equals(PrivacyPassword, otherSnmpV3Credentials.PrivacyPassword)
	            && PrivacyKeyIsPassword == otherSnmpV3Credentials.PrivacyKeyIsPassword
	            && AuthenticationKeyIsPassword == otherSnmpV3Credentials.AuthenticationKeyIsPassword;
	    }
	}
}
