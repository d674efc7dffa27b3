/*
 * Runs an upgrade from a full installer path and returns a bool.
 */
namespace ValteMex.Administration.AdminService
{
    internal interface ISelfUpdater
    {
        bool RunUpgrade(string fullPathToMsi);
    }
}
