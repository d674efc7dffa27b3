/*
 * Exposes two read-only flags, one for debugging and one for cross-compatibility checks.
 */
namespace ValteMex.Administration.UpdatePathResolver
{
    public interface IUpgradePathResolverDiagnosticConfig
    {
        bool IsDebugEnabled { get; }
        bool EnableCrossCompatibilityCheck { get; }
    }
}
