/*
 * Filters package references by free poller license feature, and checks a single product for that
 * feature.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine;

public interface IFreePollerLicenseFeatureFilter
{
    List<PackageReference> FilterNonFreePollerLicenseFeatureProducts(List<PackageReference> freePollerPackages);

    bool HasFreePollerFeature(ProductCatalog.Model.ProductModel product);
}
