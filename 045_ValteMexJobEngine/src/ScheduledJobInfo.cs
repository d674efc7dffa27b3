using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// One job held by the scheduler, as listed by EnumerateScheduledJobs.
	/// </summary>
	[DataContract(Name = "ScheduledJobInfo", Namespace = JobEngineConstants.ContractsNamespace2007)]
	public class ScheduledJobInfo
	{
		[DataMember(Name = "ScheduledJobId", Order = 1)]
		public Guid ScheduledJobId { get; set; }

		[DataMember(Name = "ScheduledJob", Order = 1)]
		public ScheduledJob ScheduledJob { get; set; }
	}
}
