/*
 * Returns a software version string looked up by a registry key.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface IRegistryHelper
    {
        string GetSoftwareVersion(string registryKey);
    }
}
