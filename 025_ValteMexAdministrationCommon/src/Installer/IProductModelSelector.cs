/*
 * Contract finding a catalog product model either by id and version or by patch code GUID.
 */
using System;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IProductModelSelector
    {
        ProductModel GetProductModel(string Id, Version version);

        ProductModel GetProductModel(Guid patchCode);
    }
}
