/*
 * Checks the license without returning a value, so an invalid license can only be signaled by
 * throwing.
 */
namespace ValteMex.JobEngine
{
	public interface ILicenseValidator
	{
		void VerifyLicense();
	}
}
