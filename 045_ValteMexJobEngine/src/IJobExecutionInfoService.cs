/*
 * Reports whether the job executes in poller mode or agent mode, the only two values of the enum.
 */
namespace ValteMex.JobEngine
{
	public interface IJobExecutionInfoService
	{
		JobExecutionMode ExecutionMode { get; }
	}

	public enum JobExecutionMode
	{
		Poller,
		Agent
	}
}
