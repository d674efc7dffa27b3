/*
 * Lifecycle states of a job, serialized with names equal to the members. Canceling sits between
 * Running and Canceled, and Unknown (7) comes last, while the zero default is Created.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="JobState", Namespace=JobEngineConstants.ContractsNamespace2007)]
	public enum JobState
	{
		[EnumMember(Value="Created")]
		Created = 0,
		[EnumMember(Value="Queued")]
		Queued = 1,
		[EnumMember(Value="Running")]
		Running = 2,
		[EnumMember(Value="Canceling")]
		Canceling = 3,
		[EnumMember(Value="Canceled")]
		Canceled = 4,
		[EnumMember(Value="Failed")]
		Failed = 5,
		[EnumMember(Value="Finished")]
		Finished = 6,
		[EnumMember(Value="Unknown")]
		Unknown = 7
	}
}
