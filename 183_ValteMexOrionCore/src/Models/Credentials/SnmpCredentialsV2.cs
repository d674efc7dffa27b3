using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
	/// <summary>
	/// Represents an SNMP community string.
	/// </summary>
	[Serializable]
	[DataContract(Name = "SnmpCredentialsV2", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class SnmpCredentialsV2 : SnmpCredentials
	{
		/// <summary>
		/// Gets or sets the community string.
		/// </summary>
		[DataMember]
		[CredentialProperty]
		public string Community { get; set; }

		/// <summary>
		/// Reports SNMP2c so callers can branch on version without a type check.
		/// </summary>
		public override SNMPVersion Version => SNMPVersion.SNMP2c;

	    /// <summary>
		/// Initializes a new instance of the <see cref="SnmpCredentialsV2" /> class.
		/// </summary>
		public SnmpCredentialsV2()
		{
			// Starts as empty rather than null, so Match and serialization see a defined value.
			Community = String.Empty;
		}

        public SnmpCredentialsV2(SnmpCredentialsV2 src)
        {
            // Copies the shared base fields first, then the community string this type adds.
            CopyFrom(src);
            Community = src.Community;
        }

	    /// <summary>
	    /// Filters credentials by values of its properties
	    /// </summary>
	    /// <param name="otherCredential">Reference credential to match</param>
	    /// <returns>Returns true if credentials match.</returns>
	    public override bool Match(Credential otherCredential)
	    {
	        // A null reference never matches.
	        if (otherCredential == null)
	            return false;
	        // Only another v2 credential can match; other types fail even with equal names.
	        if (!(otherCredential is SnmpCredentialsV2))
	            return false;
	        // The comparison is ordinal and case-sensitive; two null communities count as equal.
	        return string.Equals(Community, ((SnmpCredentialsV2) otherCredential).Community);
	    }
	}
}
