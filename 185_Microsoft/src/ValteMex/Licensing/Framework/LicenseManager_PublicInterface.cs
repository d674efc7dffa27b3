using System;

namespace ValteMex.Licensing.Framework
{
    public partial class LicenseManager
    {
        [Obsolete("Direct construction of LicenseManager is not recommended and is considered obsolete. Use LicenseManager.GetInstance() static method instead.", ObsoleteAsError)]
        public LicenseManager()
            : this(null)
        {
        }

        /// <summary>
        /// Gets an instance of the LicenseManager class
        /// </summary>
        public static ILicenseManagerGen3 GetInstance()
        {
            // Each call builds a new instance, which reopens the store and installs license files
            // from disk again; it is not a cached singleton.
            return new LicenseManager();
        }

        /// <summary>
        /// Gets an instance of the LicenseManager class that only is used in the maintenance detection, double check check.
        /// </summary>
        public static LicenseManager GetInstanceForMaintDateCheckOnly()
        {
            return new LicenseManager();
        }

        /// <summary>
        /// Gets an instance of the LicenseManager class
        /// </summary>
        internal static LicenseManager GetInstanceInternal()
        {
            return new LicenseManager();
        }

        /// <summary>
        /// Installs a license for the specified product.
        /// </summary>
        /// <param name="appName">Name of product to install license for.</param>
        /// <param name="appVersion">Product version to install license for.</param>
        /// <param name="type">Type of license being installed.</param>
        /// <param name="licenseBytes"></param>
        [Obsolete("This method is obsolete. Use StoreLicense(string appName, int licenseVersion, LicenseType type, byte[] licenseBytes) instead.", ObsoleteAsError)]
        public void StoreLicense(string appName, string appVersion, LicenseType type, Byte[] licenseBytes)
        {
            StoreLicense(appName, LicenseHelper.GetLicenseVersionFromProductVersion(appVersion), type, licenseBytes);
        }

        /// <summary>
        /// Installs a license for the specified product.
        /// </summary>
        /// <param name="appName">Name of product to install license for.</param>
        /// <param name="licenseVersion">License major version to install license for.</param>
        /// <param name="type">Type of license being installed.</param>
        /// <param name="licenseBytes"></param>
        public void StoreLicense(string appName, int licenseVersion, LicenseType type, Byte[] licenseBytes)
        {
            if (licenseBytes == null)
            {
                throw new ArgumentNullException("licenseBytes");
            }

            // An empty name is rejected the same way as a null name.
            if (String.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException("appName");
            }

            try
            {
                Diagnostic.Logger.Log.DebugFormat("Storing license {0}:{1} {2}", appName, licenseVersion, type);
                // The name, version and type are only used for logging; which product the license
                // belongs to comes from the license bytes themselves.
                this.licenseStore.StoreLicense(licenseBytes);
            }
            catch (ValteMexLicensingException swle)
            {
                Diagnostic.Logger.Log.Error("License file could not to be stored", swle);
                throw swle;
            }
            catch (Exception ex)
            {
                Diagnostic.Logger.Log.Error("License file could not to be stored", ex);
                throw new ValteMexLicensingException(ex.Message, ValteMex.Licensing.Framework.ErrorCode.None, ex);
            }
        }

        /// <summary>
        /// Updates additional license data.
        /// </summary>
        /// <param name="appName">Product name.</param>
        /// <param name="licenseVersion">Product license major version.</param>
        /// <param name="licenseData">Additional data calculated or collected during license check.</param>
        internal void UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData licenseData)
        {
            if (String.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException("appName");
            }

            try
            {
                Diagnostic.Logger.Log.DebugFormat("Updating additional license data for license {0}:{1}", appName, licenseVersion);

                AdditionalLicenseData lastData = GetAdditionalLicenseData(appName, licenseVersion);

                bool isChanged = true;

                // Without earlier data, or with an empty product version, the new data is always
                // written.
                if (lastData != null && licenseData.ProductVersion != ProductVersionData.Empty)
                {
                    // Writes only if the version changed, or the stored check time or RTM date is
                    // later than the new one. Otherwise the write is skipped.
                    isChanged = lastData.ProductVersion != licenseData.ProductVersion ||
                                lastData.LastOnlineCheck > licenseData.LastOnlineCheck ||
                                lastData.ProductRtmDate > licenseData.ProductRtmDate;
                }

                if (isChanged)
                {
                    this.licenseStore.UpdateAdditionalLicenseData(appName, licenseVersion, licenseData);
                }
            }
            catch (Exception ex)
            {
                Diagnostic.Logger.Log.Error("Additional license data couldn't be updated", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets additional license data.
        /// </summary>
        /// <param name="appName">Product name.</param>
        /// <param name="licenseVersion">Product license major version.</param>
        internal AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion)
        {
            if (String.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException("appName");
            }

            try
            {
                Diagnostic.Logger.Log.VerboseFormat("Getting additional license data for license {0}:{1}", appName, licenseVersion);
                return licenseStore.GetAdditionalLicenseData(appName, licenseVersion);
            }
            catch (Exception ex)
            {
                Diagnostic.Logger.Log.Error("Additional license data couldn't be retrieved", ex);
            }
            // Returns null on any failure, so callers must handle a null result.
            return null;
        }

        /// <summary>
        /// Removes a license for a specified product.
        /// </summary>
        /// <param name="appName">Name of product associated with license to remove.</param>
        /// <param name="appVersion">Product version to remove license for.</param>
        /// <param name="licenseFamilyId">Id of license family to remove.</param>
        /// <returns>True if the product was successfully removed, false otherwise.</returns>
        [Obsolete("This method is obsolete. Use RemoveLicense(string appName, int licenseVersion, uint licenseFamilyId) instead.", ObsoleteAsError)]
        public bool RemoveLicense(string appName, string appVersion, uint licenseFamilyId)
        {
            return RemoveLicense(appName, LicenseHelper.GetLicenseVersionFromProductVersion(appVersion), licenseFamilyId, null);
        }

        /// <summary>
        /// Removes a license for a specified product.
        /// </summary>
        /// <param name="appName">Name of product associated with license to remove.</param>
        /// <param name="appVersion">Product version to remove license for.</param>
        /// <param name="activationKey">Id of activation key to remove.</param>
        /// <returns>True if the product was successfully removed, false otherwise.</returns>
        [Obsolete("This method is obsolete. Use RemoveLicense(string appName, int licenseVersion, string activationKey) instead.", ObsoleteAsError)]
        public bool RemoveLicense(string appName, string appVersion, string activationKey)
        {
            return RemoveLicense(appName, LicenseHelper.GetLicenseVersionFromProductVersion(appVersion), 0, activationKey);
        }

        /// <summary>
        /// Removes a license for a specified product.
        /// </summary>
        /// <param name="appName">Name of product associated with license to remove.</param>
        /// <param name="licenseVersion">License major version to remove license for.</param>
        /// <param name="licenseFamilyId">Id of license family to remove.</param>
        /// <returns>True if the product was successfully removed, false otherwise.</returns>
        public bool RemoveLicense(string appName, int licenseVersion, uint licenseFamilyId)
        {
            return RemoveLicense(appName, licenseVersion, licenseFamilyId, null);
        }

        /// <summary>
        /// Removes a license for a specified product.
        /// </summary>
        /// <param name="appName">Name of product associated with license to remove.</param>
        /// <param name="licenseVersion">License major version to remove license for.</param>
        /// <param name="activationKey">Id of activation key to remove.</param>
        /// <returns>True if the product was successfully removed, false otherwise.</returns>
        public bool RemoveLicense(string appName, int licenseVersion, string activationKey)
        {
            return RemoveLicense(appName, licenseVersion, 0, activationKey);
        }

        /// <summary>
        /// Removes a license for a specified product.
        /// </summary>
        /// <param name="appName">Name of product associated with license to remove.</param>
        /// <param name="licenseVersion">License major version to remove license for.</param>
        /// <param name="licenseFamilyId">Id of license family to remove.</param>
        /// <param name="activationKey">Id of activation key to remove.</param>
        /// <returns>True if the product was successfully removed, false otherwise.</returns>
        internal bool RemoveLicense(string appName, int licenseVersion, uint licenseFamilyId, string activationKey)
        {
            try
            {
                Diagnostic.Logger.Log.DebugFormat("Removing license {0}:{1}", appName, licenseVersion);
                // Only commercial license data is removed. A family id of 0 or a null key means
                // that filter is not used. Any store failure gives false instead of an exception.
                licenseStore.RemoveLicenseData(appName, licenseVersion, LicenseType.Commercial, licenseFamilyId, activationKey);
                return true;
            }
            catch (Exception e)
            {
                Diagnostic.Logger.Log.Error("Removing license failed", e);
                return false;
            }
        }
    }
}
