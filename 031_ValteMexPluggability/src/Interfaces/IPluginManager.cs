using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability.Interfaces
{
    /// <summary>
    /// A plugin provider that also takes extra registrations for the instances it builds.
    /// </summary>
    public interface IPluginManager : IPluginProvider, IRegister
    {
    }
}
