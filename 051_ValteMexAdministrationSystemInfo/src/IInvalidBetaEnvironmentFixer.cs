/*
 * Declares one action that corrects an invalid beta environment when needed.
 */
namespace ValteMex.Administration.SystemInfoCollector
{
	public interface IInvalidBetaEnvironmentFixer
	{
		void FixEnvironmentIfNeeded();
	}
}
