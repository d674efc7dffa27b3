/*
 * Contract that builds and returns the auto-update arguments as one string.
 */
namespace ValteMex.Administration.Installer
{
    public interface IAutoUpdateArgumentsProvider
    {
        string PrepareArguments();
    }
}
