/*
 * Uses the Windows Installer API to list local package paths of installed products that share an
 * upgrade code but differ from a given version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class RelatedProductsProvider: IRelatedProductsProvider
    {
        public List<string> GetRelatedProducts(string upgradeCode, Version installerVersion)
        {
            // Products without a version or with exactly installerVersion are excluded; a product
            // with no local package contributes an empty string.
            return ProductInstallation.GetRelatedProducts(upgradeCode).Where(p => p.ProductVersion != null && !p.ProductVersion.Equals(installerVersion)).Select(p => p.LocalPackage ?? String.Empty).ToList();
        }
    }
}
