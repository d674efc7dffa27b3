/*
 * Turns installer metadata into an install chain item. It looks up the product model with the
 * fixed id "Observability" at the metadata's version and formats that model's display version. It
 * also builds an installer model that merges the catalog's exe installer with the metadata's
 * download details. When the catalog has no such product, the result is null rather than an
 * exception.
 */
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class FalconInstallChainItemProvider : IFalconInstallChainItemProvider
    {
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly IProductModelProvider productModelProvider;

        public FalconInstallChainItemProvider(IDisplayVersionFormatter displayVersionFormatter, IProductModelProvider productModelProvider)
        {
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            this.displayVersionFormatter = displayVersionFormatter;

            Require.NotNull(productModelProvider, nameof(productModelProvider));
            this.productModelProvider = productModelProvider;
        }

        public InstallChainItem GetInstallChainItem(InstallerMetadata installer)
        {
            Require.NotNull(installer, nameof(installer));

            // Only the version comes from the metadata; the product id is always the same.
            var productModel = this.productModelProvider.GetProductModel(new PackageReference("Observability", installer.Version));
            if (productModel != null)
            {
                return new InstallChainItem(productModel, 
                    GetInstallerExecutable(productModel, installer),
                    this.displayVersionFormatter.GetDisplayVersion(productModel), true);
            }

            // Callers must handle null, which stands for a version the catalog does not list.
            return null; // Product is missing from Catalog, skip it
        }

        private InstallerModel GetInstallerExecutable(ProductModel productModel, InstallerMetadata metadata)
        {
            // Only installers of type Exe are considered, and if the catalog lists several, the
            // first in catalog order wins.
            var smsInstaller = productModel.Installers.FirstOrDefault(resource => resource.InstallType == ResourceType.Exe);
            var executable = new InstallerModel
            {
                Name = smsInstaller.Name,
                Conditions = smsInstaller.Conditions,
                UpgradeCode = smsInstaller.UpgradeCode,
                Size = smsInstaller.Size,
                RequiredInstallationSpaceMbytes = smsInstaller.RequiredInstallationSpaceMbytes,
                RequiredMemoryInMbytes = smsInstaller.RequiredMemoryInMbytes,
                InstallationLocation = smsInstaller.InstallationLocation,
                CommandLine = smsInstaller.CommandLine,
                InstallType = smsInstaller.InstallType,
                Repository = metadata.Uri,
                Checksum = metadata.Checksum,
                Version = metadata.Version
            };
            return executable;
        }
    }
}
