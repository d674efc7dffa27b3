/*
 * Declares two reads: catalog version data, documented as null when not found, and metadata of the
 * latest SWA installer.
 */
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.DataProviders.VersionData
{
    public interface IVersionDataProvider
    {
        /// <returns>null if not found</returns>
        ProductCatalogVersion GetVersionData();

        InstallerMetadata GetLatestSwa();
    }
}
