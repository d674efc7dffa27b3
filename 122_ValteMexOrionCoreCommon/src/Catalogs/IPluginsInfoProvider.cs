using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Catalogs;

internal interface IPluginsInfoProvider
{
    /// <summary>
    /// Reads areas info from various locations
    /// </summary>
    /// <returns>Loaded areas information</returns>
    IEnumerable<PluginsArea> ReadAreas();
}
