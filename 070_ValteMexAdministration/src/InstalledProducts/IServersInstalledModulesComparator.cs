/*
 * Reports whether any server has modules that are not updated.
 */
namespace ValteMex.Administration.InstalledProducts
{
    public interface IServersInstalledModulesComparator
    {
        bool IsAnyServerHasNotUpdatedModules();
    }
}
