/*
 * Job priority levels ordered by value: None 0, Normal 1, High 2.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="JobPriority", Namespace=JobEngineConstants.ContractsNamespace2007)]
	public enum JobPriority 
	{
		[EnumMember]
		None = 0, 
		[EnumMember]
		Normal = 1, 
		[EnumMember]
		High = 2
	}
}
