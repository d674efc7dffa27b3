#region

using System;
using System.Collections.Generic;

#endregion

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    /// <summary>
    /// Gets related products to the product which are not present on the system.
    /// </summary>
    public interface IRelatedProductsProvider
    {
        /// <summary>
        /// Gets the related products.
        /// </summary>
        /// <param name="upgradeCode">Upgrade code of the related product we are looking for.</param>
        /// <param name="installerVersion">Version of products upgrade codes we want to process.</param>
        List<string> GetRelatedProducts(string upgradeCode, Version installerVersion);
    }
}
