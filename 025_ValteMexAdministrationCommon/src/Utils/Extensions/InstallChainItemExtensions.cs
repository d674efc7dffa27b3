/*
 * Converts install chain items into download resources and package references. It copies the
 * product id, version, repository, checksum, source and resource type across.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Utils.Extensions
{
    public static class InstallChainItemExtensions
    {
        public static DownloadResource ToDownloadResource(this InstallChainItem item)
        {
            // A null item yields a null resource rather than an exception.
            DownloadResource downloadResource = null;

            if (item != null)
            {
                downloadResource = new DownloadResource
                {
                    Uri = item.InstallerRepository,
                    ProductId = item.ProductId,
                    ProductVersion = item.ProductVersion?.ToString(),
                    Checksum = item.InstallerChecksum,
                    InstallerSource = item.InstallerSource,
                    ResourceType = item.ResourceType
                };
            }

            return downloadResource;
        }

        public static IEnumerable<PackageReference> ToPackageReferences(this IEnumerable<InstallChainItem> installChainItems)
        {
            if (installChainItems != null)
            {
                // Each item is mapped lazily. A null collection gives an empty sequence, but a
                // null element throws when the sequence is enumerated, because ToPackageReference
                // dereferences it.
                return installChainItems.Select(x => x.ToPackageReference());
            }

            return Enumerable.Empty<PackageReference>();
        }

        public static PackageReference ToPackageReference(this InstallChainItem installChainItem)
        {
            return new PackageReference(installChainItem.ProductId, installChainItem.ProductVersion);
        }
    }
}
