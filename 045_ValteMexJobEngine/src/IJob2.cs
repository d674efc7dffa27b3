/*
 * Extends IJob with an Execute overload that takes an execution host instead of a result storage.
 */
namespace ValteMex.JobEngine
{
	public interface IJob2 : IJob
	{
		void Execute(IJobExecutionHost host);
	}
}
