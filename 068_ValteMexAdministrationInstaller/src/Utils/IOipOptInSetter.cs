/*
 * Declares one parameterless operation that refreshes an opt-in state and returns a boolean.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public interface IOipOptInSetter
    {
        bool RefreshOipOptInState();
    }
}
