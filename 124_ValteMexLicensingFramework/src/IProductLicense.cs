using ValteMex.Licensing.Framework.Interfaces;
using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Holds all the license information for a given product
    /// </summary>
    public interface IProductLicense
    {
        #region License data
        /// <summary>
        /// gets the license type
        /// </summary>
        LicenseType LicenseType { get; }
        /// <summary>
        /// gets the name of the product to which the license belongs to
        /// </summary>
        string ProductName { get; }
        /// <summary>
        /// gets the version of the product to which the license belongs to
        /// </summary>
        [Obsolete("This property is obsolete. Use LicenseVersion property instead.")]
        string ProductVersion { get; }
        /// <summary>
        /// gets the version of the license scheme
        /// </summary>
        int LicenseVersion { get; }
        /// <summary>
        /// gets the display name of the product licensing family to which the license belongs to
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// gets the RAW activation key string
        /// </summary>
        string ActivationKey { get; }
        /// <summary>
        /// gets the ID of the product licensing family to which the license belongs to
        /// </summary>
        uint LicenseFamilyId { get; }
        /// <summary>
        /// gets the expiration date of the license
        /// </summary>
        DateTime Expiration { get; }
        /// <summary>
        /// gets the expiration date of the license in UTC
        /// </summary>
        DateTime OriginalExpiration { get; }
        /// <summary>
        /// gets the remaining no. days the license is still valid
        /// </summary>
        int ExpirationDaysLeft { get; }
        /// <summary>
        /// determines if the product can be upgraded
        /// </summary>
        bool Upgradable { get; }
        /// <summary>
        /// Is the license Beta or not
        /// </summary>
        bool IsTempKey { get; }
        /// <summary>
        /// gets the maintenance expiration date
        /// </summary>
        DateTime MaintenanceExpiration { get; }
        /// <summary>
        /// gets the customer name (ownership / company info)
        /// </summary>
        string CustomerId { get; }
        /// <summary>
        /// gets the version of the product as it is installed on the machine
        /// </summary>
        Version InstalledProductVersion { get; }

        /// <summary>
        /// gets the version specification
        /// </summary>
        string InstalledProductVersionSpecification { get; }

        #endregion License data

        #region License Features
        /// <summary>
        /// Gets a feature by name. Returns null if the feature is not found.
        /// </summary>
        /// <param name="featureName">The name of the feature</param>
        /// <returns></returns>
        LicenseFeature GetFeature(string featureName);

        /// <summary>
        /// Gets all the features for a given license.
        /// </summary>
        /// <returns></returns>
        LicenseFeature[] GetFeatures();

        #endregion License Features

        #region Physical feature checkout handling
        /// <summary>
        /// checks-out a number of available instances of a given feature
        /// </summary>
        /// <param name="featureName">the name of the feature for which to checkout instances</param>
        /// <param name="instances">the no. of instances to be checked-out</param>
        /// <returns>instances that were checked-out</returns>
        ulong CheckoutFeature(string featureName, ulong instances);

        /// <summary>
        /// Returns checked out instances back to the license pool
        /// </summary>
        /// <param name="featureName">the name of the feature for which to return instances</param>
        /// <param name="instances">the no. of instances to be returned instances</param>
        /// <returns>instances that were returned/checked-in</returns>
        ulong CheckinFeature(string featureName, ulong instances);
        #endregion Physical feature checkout handling

        /// <summary>
        /// Gets a feature by name.
        /// </summary>
        /// <param name="featureName">The name of the feature</param>
        /// <param name="feature">Found feature</param>
        /// <returns>True if the specified feature is found, otherwise false. If no feature is found the out param is null.</returns>
        bool TryGetFeature(string featureName, out LicenseFeature feature);

        /// <summary>
        /// Gets a value of the feature by name.
        /// </summary>
        /// <param name="featureName">The name of the feature</param>
        /// <param name="value">Found value</param>
        /// <returns>True if the specified feature value is found, otherwise false. If no feature is found the out param is 0.</returns>
        bool TryGetFeatureValue(string featureName, out ulong value);
    }
}
