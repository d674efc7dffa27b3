using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability.Contract.IoC
{
    /// <summary>
    /// An interface representing a factory for <see cref="IPluginFileSourcedProvider"/> objects.
    /// </summary>
    public interface IPluginFileSourcedProviderFactory
    {
        /// <summary>
        /// Creates a provider whose plugin path is exposed through PathToPlugins.
        /// </summary>
        IPluginFileSourcedProvider Create();
    }
}
