/*
 * Tells whether a payload is plain text or RSA-encrypted; the wire name of RSAEncrypted is RSA.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="SecurityType", Namespace=JobEngineConstants.ContractsNamespace2007)]
	public enum SecurityType
	{
		[EnumMember(Value="PlainText")]
		PlainText = 0,
		[EnumMember(Value="RSA")]
		RSAEncrypted = 1
	}
}
