/*
 * Lets a running job report its progress as a free-form string.
 */
namespace ValteMex.JobEngine
{
	public interface IJobProgressService
	{
		void UpdateProgress(string progress);
	}
}
