/*
 * Abstracts the check for whether FIPS mode is enabled.
 */
namespace ValteMex.Administration.Utils.Helpers
{
    public interface IEnvironmentSettingsProvider
    {
        bool IsFipsEnabled();
    }
}
