/*
 * Exposes a read-only JobDescription to code that obtains this service.
 */
namespace ValteMex.JobEngine
{
	public interface IJobDescriptionService
	{
		JobDescription JobDescription { get; }
	}
}
