/*
 * Request body listing the products to download, each given as an id string and a version string.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public sealed class ProductsToDownloadRequest
    {
        public SelectedProductRequest[] SelectedProducts { get; set; }
    }

    public sealed class SelectedProductRequest
    {
        public string Id { get; set; }

        public string Version { get; set; }
    }
}
