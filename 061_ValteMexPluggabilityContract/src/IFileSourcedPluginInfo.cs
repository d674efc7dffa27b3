namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// An interface that exposes the plugin path.
    /// </summary>
    public interface IFileSourcedPluginInfo
    {
        /// <summary>
        /// The path to the plugin.
        /// </summary>
        string PluginPath { get; }

        /// <summary>
        /// PluginNameMatch
        /// </summary>
        /// <param name="pluginFileName"> pluginFileName </param>
        /// <returns> a bool value </returns>
        bool PluginNameMatch(string pluginFileName);
    }
}
