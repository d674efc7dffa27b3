/*
 * Abstracts looking up the install path and core version, each reporting success through a
 * Try-pattern boolean.
 */
namespace ValteMex.Administration.Utils
{
    public interface IOrionConfigurationProvider
    {
        bool TryGetInstallPath(out string installPath);
        bool TryGetCoreFullVersion(out string version);
    }
}
