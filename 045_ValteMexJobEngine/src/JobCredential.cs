using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Credential of the first contract version: a user name or a certificate, told apart by
	/// CredentialType. Superseded by <see cref="Credential"/>.
	/// </summary>
	[DataContract(Name = "JobCredential", Namespace = JobEngineConstants.ContractsNamespace2007)]
	public sealed class JobCredential
	{
		public static readonly JobCredential Empty = new JobCredential();

		[DataMember(Name = "CredentialType", Order = 1)]
		public JobCredentialType CredentialType { get; set; }

		[DataMember(Name = "UserName", Order = 1)]
		public UserNameCredential UserName { get; set; }

		[DataMember(Name = "Certificate", Order = 1)]
		public CertificateCredential Certificate { get; set; }
	}
}
