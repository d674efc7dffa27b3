/*
 * Serves as the base for product model lookups by id and version. Both public overloads build one
 * string key and hand it to the subclass's GetKeyValueOrNull. Subclasses build their stored keys
 * with the protected CreateKey, so both sides match. Reset comes from IResetable and is left to
 * subclasses.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public abstract class ProductModelProviderBase : IProductModelProvider, IResetable
    {
        protected abstract ProductModel GetKeyValueOrNull(string key);

        public ProductModel GetProductModel(string id, Version version)
        {
            string key = CreateKey(id, version);

            return GetKeyValueOrNull(key);
        }

        public ProductModel GetProductModel(PackageReference packageReference)
        {
            Require.NotNull(packageReference, nameof(packageReference));

            return GetProductModel(packageReference.Name, packageReference.Version);
        }

        /// <summary>
        /// The id is upper-cased invariantly, so ids that differ only in case share a key; for
        /// example, id 'abc' with version 1.2 gives 'ABC_1.2'.
        /// </summary>
        private string CreateKey(string id, Version version) => $"{id.ToUpperInvariant()}_{version}";

        protected string CreateKey(ProductModel product) => CreateKey(product.Id, product.Version);

        public abstract void Reset(RefreshType type);
    }
}
