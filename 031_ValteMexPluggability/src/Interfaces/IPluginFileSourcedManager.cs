using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability.Interfaces
{
    /// <summary>
    /// A plugin manager whose plugins are the assemblies of a folder.
    /// </summary>
    public interface IPluginFileSourcedManager : IPluginFileSourcedProvider, IPluginManager
    {
    }
}
