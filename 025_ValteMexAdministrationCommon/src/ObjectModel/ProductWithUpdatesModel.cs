/*
 * Pairs an installed product with its applicable updates, maintenance state, dependency flag and
 * highest available version. It adds one helper that picks the newest applicable update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;

namespace ValteMex.Administration.Common.ObjectModel
{
    public class ProductWithUpdatesModel
    {
        public ProductModel InstalledProduct { get; set; }

        public IEnumerable<IUpdateCandidate> ApplicableUpdates { get; set; }
        public bool IsProductInMaintenance { get; set; }
        public bool IsRequiredByProductDependencies { get; set; }
        public string HighestAvailableVersion { get; set; }
        public MaintenanceVersionModification MaintenanceVersionModification { get; set; }
    }

    public static class ProductWithUpdatesModelExtensions
    {
        public static IUpdateCandidate GetNewestApplicableUpdateOrNull(this ProductWithUpdatesModel product)
        {
            if (product.ApplicableUpdates == null)
            {
                return null;
            }
            // A null update list gives null, and an empty list also gives null through
            // FirstOrDefault. When versions tie, the first in list order wins because
            // OrderByDescending keeps equal items in their original order.
            return product.ApplicableUpdates.OrderByDescending(update => update.Version).FirstOrDefault();
        }
    }
}
