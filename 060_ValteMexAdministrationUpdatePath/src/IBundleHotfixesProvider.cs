/*
 * Contract for looking up a bundle's latest, latest not yet installed, and currently installed
 * hotfix packages.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
   public interface IBundleHotfixesProvider
   {
      IReadOnlyCollection<ProductModel> GetLatestHotfixes(ProductModel bundle);
      IReadOnlyCollection<ProductModel> GetLatestNotInstalledHotfixes(ProductModel bundle);
      IReadOnlyCollection<ProductModel> GetInstalledHotfixes(ProductModel bundle);
   }
}
