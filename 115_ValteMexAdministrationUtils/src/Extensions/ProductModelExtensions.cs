/*
 * Builds a new ProductModel from an existing one, replacing the version fields and taking stage
 * data from a second model or from defaults.
 */
using System;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class ProductModelExtensions
    {
        public static ProductModel CopyProductModelWithChangedVersion(this ProductModel productModel, Version version, ProductModel stage)
        {
            // DisplayVersion keeps only the first digit of Build. For example, 2020.2.15 becomes
            // 2020.2.1, and 2020.2.0 becomes 2020.2. A null stage model gives the Build stage with
            // number 1.
            return new ProductModel
            {
                UpgradeCode = productModel.UpgradeCode,
                Id = productModel.Id,
                Version = version,
                DisplayVersion = version.Build > 0 ? $"{version.Major}.{version.Minor}.{version.Build.ToString().ToCharArray()[0]}" : $"{version.Major}.{version.Minor}",
                Stage = stage?.Stage ?? ProductStage.Build,
                StageNumber = stage?.StageNumber ?? 1,
                InstallerVersion = version,
                Name = productModel.Name,
                Type = productModel.Type,
                ReleaseDate = productModel.ReleaseDate
            };
        }
    }
}
