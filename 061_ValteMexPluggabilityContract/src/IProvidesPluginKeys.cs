using System.Collections.Generic;

namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// Indicates that a plugin implements the IProvidesPluginKeys interface which indicates that plugins can be retrieved
    /// using IPluginTypeProvider GetPluginTypes by key for plugins of equivalent types as identified by their PluginKeys.
    /// </summary>
    /// <typeparam name="TPluginKey"> The type of key that is used for comparison of this plugin with other plugin of this type. </typeparam>
    public interface IProvidesPluginKeys<TPluginKey>
    {
        /// <summary>
        /// The keys used for comparison of this plugin with other plugin of this type.
        /// </summary>
        IEnumerable<TPluginKey> PluginKeys { get; }
    }
}
