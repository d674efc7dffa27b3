/*
 * Provides the key and the encrypted maintenance text that the SRM checker decrypts.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
	public interface ISrmRegistrySettings
	{
		string EncryptionKey { get; }

		string GetMaintenance();
	}
}
