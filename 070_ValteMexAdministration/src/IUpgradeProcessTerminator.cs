/*
 * Terminates the upgrade process and returns a bool result.
 */
namespace ValteMex.Administration
{
    public interface IUpgradeProcessTerminator
    {
        bool Terminate();
    }
}
