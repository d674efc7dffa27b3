/*
 * Declares a single parameterless credential-encryption operation that returns nothing, so
 * implementations act only through side effects.
 */
namespace ValteMex.Administration.Installer.Services
{
		public interface IInstallerCredentialsEncryptingService
		{
				void EncryptCredentials();
		}
}
