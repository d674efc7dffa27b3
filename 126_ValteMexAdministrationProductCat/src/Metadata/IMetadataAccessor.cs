/*
 * Contract for reading a catalog's data version from JSON and finding the newest MSI or MSP
 * installer of a named product.
 */
namespace ValteMex.Administration.ProductCatalog.Model.Metadata
{
	public interface IMetadataAccessor
	{
		ProductCatalogVersion TryGetProductCatalogVersion(string json);

		InstallerMetadata GetLatestMsi(ProductCatalogVersion metadata, string json, string name);

		InstallerMetadata GetLatestMsp(ProductCatalogVersion metadata, string json, string name);
	}
}
