/*
 * Named, ordered group of plugins. Plugins starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    internal class PluginsArea
    {
        public PluginsArea()
        {
            Plugins = new List<Plugin>();
        }

        public string Name { get; set; }

        public IList<Plugin> Plugins { get; set; }

        public int Order { get; set; }
    }
}
