using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// A job description with its schedule, handed to the job scheduler: a first run after
	/// InitialWait or at RunAtTime, then every Frequency or by CronExpression unless IsOneShot.
	/// Results go to NotificationAddress.
	/// </summary>
	[DataContract(Name = "ScheduledJob", Namespace = JobEngineConstants.ContractsNamespace2007)]
	public class ScheduledJob
	{
		[DataMember(Name = "Job", Order = 1)]
		public JobDescription Job { get; set; }

		[DataMember(Name = "InitialWait", Order = 1)]
		public TimeSpan InitialWait { get; set; }

		[DataMember(Name = "Frequency", Order = 1)]
		public TimeSpan Frequency { get; set; }

		[DataMember(Name = "RunAtTime", Order = 1)]
		public DateTime RunAtTime { get; set; }

		[DataMember(Name = "CronExpression", Order = 1)]
		public string CronExpression { get; set; }

		[DataMember(Name = "IsOneShot", Order = 1)]
		public bool IsOneShot { get; set; }

		[DataMember(Name = "State", Order = 1)]
		public string State { get; set; }

		[DataMember(Name = "NotificationAddress", Order = 1)]
		public string NotificationAddress { get; set; }
	}
}
