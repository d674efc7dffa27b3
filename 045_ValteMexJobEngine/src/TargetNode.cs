using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Target of a job in the first contract version; superseded by <see cref="HostAddress"/>.
	/// </summary>
	[DataContract(Name = "TargetNode", Namespace = JobEngineConstants.ContractsNamespace2007)]
	public sealed class TargetNode
	{
	}
}
