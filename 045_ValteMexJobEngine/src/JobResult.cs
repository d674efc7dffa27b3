using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Outcome of one job execution: final state, error text of a failed job and the job's output.
	/// </summary>
	[DataContract(Name = "JobResult", Namespace = JobEngineConstants.ContractsNamespace2007)]
	public class JobResult
	{
		public JobResult(JobState state, string error, byte[] output)
		{
			State = state;
			Error = error;
			Output = output;
		}

		[DataMember(Name = "State", Order = 1)]
		public JobState State { get; set; }

		[DataMember(Name = "Error", Order = 1)]
		public string Error { get; set; }

		[DataMember(Name = "Output", Order = 1)]
		public byte[] Output { get; set; }
	}
}
