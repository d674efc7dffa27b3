/*
 * Basic job contract: Execute writes results into streams obtained from the given storage, and
 * Cancel asks the job to stop.
 */
using ValteMex.JobEngine.Streaming;

namespace ValteMex.JobEngine
{
	public interface IJob
	{
		void Cancel();
		void Execute(IJobResultStorage output);
	}
}
