using System.Collections.Generic;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    ///<summary>
    ///Interface to provide a way to map plugins to a key.
    ///</summary>
    public interface IProvidesPluginKeys<TPluginKey> 
    {
        /// <summary>
        /// Gets the plugin keys to associate with a plugin.
        /// </summary>
        /// <value>
        /// The plugin keys.
        /// </value>
        IEnumerable<TPluginKey> PluginKeys { get; }
    }
}
