/*
 * Exposes two application settings flags, path calculation debug output and product
 * cross-compatibility checking, which are read from Settings.Default on every access.
 */
namespace ValteMex.Administration.UpdatePathResolver
{
	public class UpgradePathResolverDiagnosticConfig : IUpgradePathResolverDiagnosticConfig
	{
		public bool IsDebugEnabled => Settings.Default.EnablePathCalculationAlgorithmDebugOutput;
		public bool EnableCrossCompatibilityCheck => Settings.Default.EnableProductCrossCompatibilityChecking;
	}
}
