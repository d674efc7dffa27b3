/*
 * Declares two bool existence checks on registry values and one refresh of the server role when
 * the HA registry has changed.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IHaRegistryValueChecker
    {
        bool CheckIfCoreConfigurationExists();
        bool CheckIfRunTypeExist();
        void RefreshServerRoleIfHaRegistryChanged();
    }
}
