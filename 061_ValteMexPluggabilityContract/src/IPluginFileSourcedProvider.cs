namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// An interface that extends <see cref="IPluginProvider"/> with the ability to expose the path
    /// to the plugins with which it is initialized.
    /// </summary>
    public interface IPluginFileSourcedProvider : IPluginProvider
    {
        /// <summary>
        /// The path to the plugins with which the implementation is initialized.
        /// </summary>
        string PathToPlugins { get; }
    }
}
