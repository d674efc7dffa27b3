/*
 * Contract exposing one parameterless Update call with no result.
 */
namespace ValteMex.Administration.Installer
{
    public interface IInstallerUpdateHandler
    {
        void Update();
    }
}
