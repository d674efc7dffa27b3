using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
	/// <summary>
	/// Represents all data of a credential neccessary to query a SNMP device.
	/// </summary>
	[Serializable]
	[DataContract(Name = "SnmpCredentials", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public abstract class SnmpCredentials : Credential, IOrderedCredential, ICredentialMatch
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SnmpCredentials" /> class.
		/// </summary>
		protected SnmpCredentials()
		{
		}

		/// <summary>
		/// Get the version of the Snmp
		/// </summary>
		public virtual SNMPVersion Version => SNMPVersion.None;

		/// <summary>
		/// Gets or sets credential order
		/// </summary>
		public int Order { get; set; }

	    /// <summary>
	    /// Filters credentials by values of its properties
	    /// </summary>
	    /// <param name="otherCredential">Reference credential to match</param>
	    /// <returns>Returns true if credentials match.</returns>
	    public abstract bool Match(Credential otherCredential);
	}
}
