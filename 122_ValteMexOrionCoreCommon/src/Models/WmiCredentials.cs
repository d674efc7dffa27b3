/*
 * Carries a user name and password as a credential identified by a fixed type URI, serialized to
 * XML by the generic helper.
 */
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Serialization;

using System;
using System.Runtime.Serialization;


namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	public class WmiCredentials : CredentialBase
	{
		public static readonly string WmiCredentialsUri = @"http://www.valtemex.com/orion/2008/03/credentials#wmi";

		[DataMember(Name = "UserName")]
		public string UserName { get; set; }

		[DataMember(Name = "Password")]
		public string Password { get; set; }

		public override string ToXmlString()
		{
			try
			{
				return SerializationHelper<WmiCredentials>.ToXmlString(this);
			}
			catch (Exception)
			{
				// Any serialization error is swallowed, so callers must expect null rather than an
				// exception.
				return null;
			}
		}

		public override string CredentialType
		{
			get { return WmiCredentialsUri; }
		}
	}
}
