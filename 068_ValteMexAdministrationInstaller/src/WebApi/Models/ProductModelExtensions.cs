/*
 * Maps a ProductModel to a ProductListItem by copying its id, name, stage and display version and
 * turning Version into a string. Every item comes out selected, required, enabled and visible,
 * with empty minimal requirements. A null product or null Version throws NullReferenceException.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public static class ProductModelExtensions
    {
        public static ProductListItem ToProductListItem(this ProductModel product)
        {
            return new ProductListItem
            {
                DisplayVersion = product.DisplayVersion,
                Id = product.Id,
                Version = product.Version.ToString(),
                Stage = product.Stage,
                IsDisabled = false,
                IsRequired = true,
                IsHidden = false,
                IsSelected = true,
                MinimalRequirements = string.Empty,
                Name = product.Name,
            };
        }
    }
}
