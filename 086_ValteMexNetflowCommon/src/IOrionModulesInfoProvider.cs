/*
 * Checks whether a named module, or IPAM specifically, is available.
 */
namespace ValteMex.Netflow.Common
{
    public interface IOrionModulesInfoProvider
    {
        bool IsModuleAvailable(string shortModuleName);
        bool IsIPAMAvailable();
    }
}
