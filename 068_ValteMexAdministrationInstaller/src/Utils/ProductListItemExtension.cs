/*
 * Turns a product list item into a SelectedProduct that carries its id and parsed version, with
 * every other argument null or false.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;

    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

    public static class ProductListItemExtension
    {
        public static SelectedProduct ToSelectedProduct(this ProductListItem product)
        {
            // Version.Parse throws for null or for malformed text such as "latest".
            return new SelectedProduct(product.Id, Version.Parse(product.Version), null, false, false, false, null);
        }
    }
}
