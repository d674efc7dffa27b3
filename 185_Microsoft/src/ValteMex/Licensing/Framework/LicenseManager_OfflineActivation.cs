using System;
using System.Collections.Generic;
using System.Globalization;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.Store;

namespace ValteMex.Licensing.Framework
{
    public partial class LicenseManager
    {
        /// <summary>
        /// Generates license activation string used in offline activation.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="version">Product major version.</param>
        /// <param name="explicitRtmDate">Product RTM/Release date.</param>
        /// <param name="explicitVersion">Product version information</param>
        /// <returns>Activation string or null if license was not found.</returns>
        internal string GetOfflineActivationString(string productName, uint version, DateTime? explicitRtmDate, ProductVersionData explicitVersion)
        {
            // Extract actual RTM date and product version from parameters
            bool isRtmExplicit = explicitRtmDate.HasValue;
            // Values passed in take priority over the ones stored with the license.
            bool isVersionExplicit = explicitVersion != null;

            // Iterate all licenses to pull out a valid one containing all information
            foreach (IProductLicense license in GetLicenses())
            {
                // Only commercial licenses whose name matches exactly (ordinal, case-sensitive)
                // are considered; the first one whose major version matches is used.
                if (license.LicenseType == LicenseType.Commercial && string.Compare(productName, license.ProductName) == 0)
                {
                    DateTime manualRtm = isRtmExplicit ? explicitRtmDate.Value : DateTime.MinValue;
                    ProductVersionData productVersion = isVersionExplicit ? explicitVersion : new ProductVersionData(license.InstalledProductVersion, license.InstalledProductVersionSpecification);

                    int licMajorVersion = productVersion.Version.Major;

                    if (licMajorVersion == version)
                    {
                        string productVersionString = licMajorVersion.ToString(CultureInfo.InvariantCulture);

                        if (!isRtmExplicit)
                        {
                            string productPath = Utility.GetProductResourcesAssemblyPath(productName, productVersionString);

                            if (!String.IsNullOrEmpty(productPath))
                            {
                                manualRtm = Utility.RetrieveLinkerTimestamp(productPath);
                            }

                            // If the linker timestamp cannot be read, the product's timestamp is
                            // looked up by name and version instead.
                            if (manualRtm == DateTime.MinValue)
                            {
                                manualRtm = Utility.TryLookupProductTimestamp(license.ProductName, productVersionString);
                            }
                        }

                        return ActivationCommon.GetOfflineActivationString(productName, productVersion, license.LicenseVersion, manualRtm);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Generates license activation string used in offline activation.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="version">Product major version.</param>
        /// <returns>Activation string or null if license was not found.</returns>
        public string GetOfflineActivationString(string productName, uint version)
        {
            return GetOfflineActivationString(productName, version, null, null);
        }

        /// <summary>
        /// Generate offline deactivation receipts for supplied list of activation keys.
        /// </summary>
        internal IEnumerable<OfflineDeactivation.OfflineDeactivationReceipt> GetOfflineDeactivationReceipts(List<string> activationKeys, ILicenseStore store)
        {
            List<OfflineDeactivation.OfflineDeactivationReceipt> receipts = new List<OfflineDeactivation.OfflineDeactivationReceipt>();

            // Receipts are created only for installed licenses whose activation key is in the
            // list; unknown keys are skipped without error.
            foreach (IProductLicense license in GetLicenses())
            {
                if (activationKeys.Contains(license.ActivationKey))
                {
                    receipts.Add(OfflineDeactivation.OfflineDeactivationReceiptCalc.CreateOfflineDeactivationReceipt(license, store));
                } 
            }

            return receipts;
        }

        /// <summary>
        /// Generate offline deactivation receipts for supplied list of activation keys.
        /// Uses current license store.
        /// </summary>
        internal IEnumerable<OfflineDeactivation.OfflineDeactivationReceipt> GetOfflineDeactivationReceipts(IEnumerable<string> activationKeys)
        {
            return GetOfflineDeactivationReceipts(new List<string>(activationKeys), this.licenseStore);
        }
    }
}
