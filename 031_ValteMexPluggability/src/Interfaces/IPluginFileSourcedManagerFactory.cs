/*
 * Typed factory contract whose Create returns a file-sourced plugin manager.
 */
namespace ValteMex.Pluggability.Interfaces
{
    public interface IPluginFileSourcedManagerFactory
    {
        IPluginFileSourcedManager Create();
    }
}
