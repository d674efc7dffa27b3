/*
 * Host handed to a job: it looks up services by interface type and accepts a request to end
 * execution.
 */
namespace ValteMex.JobEngine
{
	public interface IJobExecutionHost
	{
		T GetHostService<T>();

		void RequestTermination();
	}
}
