using System;
using ValteMex.Licensing.Framework.OnlineOperations;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Interface for handling licensing tasks
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Stores(imports) a license
        /// </summary>
        /// <param name="appName">the name of the product to which the license belongs</param>
        /// <param name="appVersion">the version of the product to which the license belongs</param>
        /// <param name="type">license type</param>
        /// <param name="licenseBytes">the license bytes</param>
        void StoreLicense(string appName, string appVersion, LicenseType type, byte[] licenseBytes);

        /// <summary>
        /// returns the license for a given product
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        /// <param name="productVersion">the version of the product to which the license belongs</param>
        /// <param name="interactive">if a user dialog should be displayed when license is missing</param>
        /// <param name="productRtmDate">RTM date of the product</param>
        /// <returns>the license for a given product</returns>
        IProductLicense GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate);

        #region removal
        /// <summary>
        /// removes a license
        /// </summary>
        /// <param name="appName">the name of the product to which the license belongs</param>
        /// <param name="appVersion">the version of the product to which the license belongs</param>
        ///<param name="licenseFamilyId">License Family Id</param>
        /// <returns>true if the license was removed</returns>
        bool RemoveLicense(string appName, string appVersion, UInt32 licenseFamilyId);

        /// <summary>
        /// removes a license
        /// </summary>
        /// <param name="appName">the name of the product to which the license belongs</param>
        /// <param name="licenseVersion">License version</param>        
        ///<param name="licenseFamilyId">License Family Id</param>
        /// <returns>true if the license was removed</returns>
        bool RemoveLicense(string appName, int licenseVersion, UInt32 licenseFamilyId);


        #endregion removal
        #region license enumaration
        /// <summary>
        /// returns a list of all locally installed licenses
        /// </summary>
        /// <returns>a list of all locally installed licenses</returns>
        IProductLicense[] GetLicenses();
        /// <summary>
        /// returns an array of all locally installed licenses; only the ones which have NOT expired
        /// </summary>
        /// <param name="NewestVersionOnly">if true, only the newest licenses version for a given product/family is returned</param>
        /// <returns>an array of all locally installed licenses; only the ones which have NOT expired</returns>
        IProductLicense[] GetActiveLicenses(bool NewestVersionOnly);
        #endregion license enumaration
        #region debugging aspects
        /// <summary>
        /// Gets a number - giving a hint of changes in internal data representation, to be used for debugging purposes
        /// </summary>
        /// <returns></returns>
        long GetInternalStateHint();
        #endregion debugging aspects

        #region offline activation ops
        /// <summary>
        /// Gets the string used for offline activation of the named product at the given version.
        /// </summary>
        string GetOfflineActivationString(string productName, uint version);
        #endregion offline activation ops
    }

    /// <summary>
    /// Interface for handling additional gen-3 licensing tasks
    /// </summary>
    public interface ILicenseManagerGen3 : ILicenseManager
    {
        #region event data/notifications
        /// <summary>
        /// Event raised when a license check has failed
        /// License who's check has failed
        /// </summary>
        event EventHandler<LicenseCheckFailedEventArgs> OnlineLicenseCheckFailed;
        #endregion event data/notifications

        /// <summary>
        /// returns the license for a given product
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        ///<param name="productVersion">the version of the product to which the license belongs</param>
        ///<param name="productVersionSpecification">version specification of the product</param>
        ///<param name="licenseVersion">license version to handle</param>
        /// <param name="productRtmDate">RTM date of the product</param>
        /// <param name="interactive">if a user dialog should be displayed when license is missing</param>
        ///<param name="forceOnlineCheck">if an online check should be forced</param>
        /// <returns>the license for a given product</returns>
        IProductLicense GetLicense(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck);

        /// <summary>
        /// Returns all of the license for a given product.
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        ///<param name="productVersion">the version of the product to which the license belongs</param>
        ///<param name="productVersionSpecification">version specification of the product</param>
        ///<param name="licenseVersion">license version to handle</param>
        /// <param name="productRtmDate">RTM date of the product</param>
        /// <param name="interactive">if a user dialog should be displayed when license is missing</param>
        ///<param name="forceOnlineCheck">if an online check should be forced</param>
        /// <returns>the license for a given product</returns>
        IProductLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck);

        #region online ops

        /// <summary>
        /// Registers a callback for license update notifications
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        /// <param name="handler">update handler</param>
        void RegisterOnlineLicenseUpdateHandler(string productName, LicenseUpdateHandler handler);

        /// <summary>
        /// Sync all user's licenses with online license server
        /// </summary>
        void SyncLicenses();

        /// <summary>
        /// Sync all user's licenses with online license server
        /// </summary>
        SyncLicensesAsyncResult BeginSyncLicenses(AsyncCallback callback);

        /// <summary>
        /// Check if a license sync has been completed
        /// </summary>
        /// <param name="asyncResult"></param>
        void EndSyncLicenses(SyncLicensesAsyncResult asyncResult);

        /// <summary>
        /// Determines if a product can show the registration info update form. Also can be used to toggle the form on/off (based on whether user gave us the registration info already)
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        /// <param name="licenseVersion">the version of the product to which the license belongs</param>
        ///<param name="topMost">Flag for the caller to indicate whether the method should try to bring the form to the front.</param>
        bool RequestRegistrationContactInfo(string productName, int licenseVersion, bool topMost);

        /// <summary>
        /// Gets URL for a product to renew/upgrade
        /// </summary>
        /// <param name="productName">the name of the product to which the license belongs</param>
        /// <param name="isRenew">renew/upgrade</param>
        /// <returns></returns>
        string GetURLToRenewOrUpgaredeLicense(string productName, bool isRenew);
        #endregion online ops
    }

    /// <summary>
    /// Delegate used to handle license updates
    /// </summary>
    /// <param name="oldLicense">the license being checked for update</param>
    /// <param name="newLicense">the updated license</param>
    public delegate bool LicenseUpdateHandler(IProductLicense oldLicense, IProductLicense newLicense);
}
