/*
 * Supplies a MEF ComposablePartCatalog for a named area.
 */
using System.ComponentModel.Composition.Primitives;

namespace ValteMex.Orion.Core.Common.Catalogs;

public interface IMEFPluginsLoader
{
    ComposablePartCatalog GetCatalogForArea(string areaName);
}
