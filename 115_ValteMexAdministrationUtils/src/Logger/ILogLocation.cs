/*
 * Abstracts moving logging to the location used during uninstallation.
 */
namespace ValteMex.Administration.Utils.Logger
{
    public interface ILogLocation
    {
        void MoveToUninstallLogLocation();
    }
}
