/*
 * Kinds of credential a job can carry; None, with value zero, is also what an unset field holds.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="JobCredentialType",Namespace=JobEngineConstants.ContractsNamespace2007)]
	public enum JobCredentialType 
	{
		[EnumMember(Value="None")]
		None = 0,
		[EnumMember(Value="Username")]
		Username = 1,
		[EnumMember(Value="Certificate")]
		Certificate = 2
	}
}
