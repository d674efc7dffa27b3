/*
 * Factory whose Create method returns an IProductCatalogProviderWithMetadata instance.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IProductCatalogProviderWithMetadataFactory
    {
        IProductCatalogProviderWithMetadata Create();
    }
}
