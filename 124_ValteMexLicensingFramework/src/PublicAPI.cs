namespace ValteMex.Licensing.Framework
{
    #region Aliases

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Text;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Xml.Serialization.Configuration;
    using System.Configuration.Internal;
    using System.Drawing.Design;
    using System.Xml.XPath;
    using System.CodeDom.Compiler;
    using System.Windows.Forms;

    #endregion

    internal enum EvalType
    {
        EvalExtension = 0,
        FreeTool = 1
    }
    internal enum ExpirationDateType : byte
    {
        Relative = 0x00,
        Explicit = 0x01,
        // Names the store and the formatter read: Timed is the relative (days from install) kind; Never has no date.
        Timed = Relative,
        Never = 0x02
    }
    internal interface IFeature
    {
        string Name { get; }
        ulong FeatureValue { get; }
    }
    internal interface IFeaturesCollection : System.Collections.ICollection
    {
        bool Contains(string name);
        IFeature this[int index] { get; }
        IFeature this[string name] { get; }
        bool TryGet(string name, out IFeature feature);
        void Add(IFeature feature);
        void Remove(string name);
        IFeature[] ToArray();
    }
    internal interface ILicense
    {
        byte FileFormatRevision { get; set; }
        LicenseType LicenseType { get; set; }
        string ProductName { get; set; }
        string ProductVersion { get; set; }
        string DisplayName { get; set; }
        ExpirationDateType ExpirationDate { get; set; }
        System.DateTime AbsoluteExpirationDate { get; set; }
        System.DateTime MaintenanceExpiration { get; set; }
        ushort ExpirationDateInDays { get; set; }
        bool Upgradable { get; set; }
        string ActivationKey { get; set; }
        uint LicenseFamilyId { get; set; }
        bool ShowSplashScreen { get; set; }
        byte NumberOfFeatures { get; set; }
        IFeaturesCollection Features { get; set; }
        byte[] NodeLockInformation { get; set; }
        byte[] LicenseSignature { get; set; }
        int LicenseVersion { get; set; }
        string LicenseVersionString { get; }
        bool IsDeactivationLicense { get; }
        System.DateTime OriginalAbsoluteExpirationDate { get; set; }
    }
    internal interface ILicenseRequest : ILicenseRequestData
    {
        byte[] GetAsByteArray();
    }

    /// <summary>
    /// Defines time and regular usage limits.
    /// </summary>
    public interface ILimitations
    {
        /// <summary>
        /// Product expiration date - the latest date the product will be working.
        /// </summary>
        DateTime ExpireDate { get; }
        /// <summary>
        /// Grace period.
        /// </summary>
        TimeSpan GracePeriod { get; }
        /// <summary>
        /// Working time limit.
        /// </summary>
        TimeSpan WorkingTimeLimit { get; }
        /// <summary>
        /// Total usage limit - how many times the product will work
        /// </summary>
        uint TotalUsageLimit { get; }
        /// <summary>
        /// Concurrent usage limit - how many times the product can be run at the same time
        /// </summary>
        uint ConcurrentUsageLimit { get; }
        /// <summary>
        /// Verifies whether the value is considered unlimited or not.
        /// </summary>
        /// <returns>A value indicating whether the specified properties are considered unlimited or not.</returns>
        bool IsUnlimited(object limitValue);
        /// <summary>
        /// Product expiration period.
        /// </summary>
        TimeSpan ExpirationPeriod { get; }
    }

    internal interface IOnlineLicenseManager
    {
        event EventHandler<LicenseCheckFailedEventArgs> OnlineLicenseCheckFailed;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckBegin;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckEnd;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotStatus;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotLicenseDetails;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivatingLicense;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivationBlocked;

        event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckTooFrequent;

        void PerformBackgroundLicenseUpdateCheck(
            IEnumerable<IProductLicense> licenses,
            ProductVersionData productVersion,
            DateTime rtmDate, bool force);
        /// <summary>
        /// Run in possibly background thread checks if there is any new maintenance or minor upgrade
        /// available for given licenses. If there is new license available, this license object is
        /// replaced by the new one and later queried.
        /// </summary>
        /// <param name="licenses">List of licenses to update</param>
        /// <param name="productVersion">Product version data that must be passed as information to web server</param>
        /// <param name="rtmDate">Product RTM date that must be passed as information to web server</param>
        /// <param name="ignoreAntiFlooding">Override check throttling policy and check for all licenses,
        /// even those that have been checked recently.</param>
        void PerformBackgroundLicenseUpdateCheck(
            IEnumerable<IProductLicense> licenses,
            ProductVersionData productVersion,
            DateTime rtmDate,
            bool force, bool ignoreAntiFlooding);

        /// <summary>
        /// Run in possibly background thread tries to get new license without any license checking
        /// Regardless to successfull result, product needs to reload licenses.
        /// </summary>
        /// <param name="productName">Product name</param>
        /// <param name="productVersion">Product version</param>
        /// <param name="requiredLincenseVersion">Required license version</param>
        /// <param name="rtmDate">RTM date</param>
        void TryToGetNewLicense(string productName, ProductVersionData productVersion, int requiredLincenseVersion, DateTime rtmDate, bool bypassScheduling = false);

        /// <summary>
        /// Resets licenses online.
        /// </summary>
        IEnumerable<OnlineLicenseResetResult> ResetLicenses(IEnumerable<IProductLicense> licensesToReset, HttpProxyDetails proxySettings);
    }

    internal interface IOnlineOperationBase<in TParameters, out TResult>
        where TResult : OnlineOperations.OnlineOperationResultBase, new()
    {
        TResult Execute(TParameters parameters, HttpProxyDetails proxySettings, bool useReliableService);
        IAsyncResult BeginExecute(TParameters parameters, HttpProxyDetails proxySettings, bool useReliableService, AsyncCallback callBack);
        TResult EndExecute(IAsyncResult ar);
    }

    internal interface ISWLicense
    {
        ILicense OpenLicense(byte[] licenseData);
        void InstallLicense(ILicense licenseToInstall);
        ILicenseCollection GetLicenses(string product, string version, bool localOnly);
    }

    /// <summary>
    /// Indicates possible result of license installation.
    /// </summary>
    public enum LicenseInstallationResult
    {
        /// <summary>
        /// License installation successful.
        /// </summary>
        Success = 0,
        /// <summary>
        /// License installation failed.
        /// </summary>
        Failure = 1,
    }

    internal static class SafeNativeMethods
    {
        [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation")]
        public static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeName, int volumeNameSize, out int volumnSerial, out int maximumComponentLength, out int fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);
    }

    /// <summary>
    /// Represents the method that returns the string
    /// </summary>
    /// <returns>String parameter</returns>
    public delegate string StringFunc();
}

namespace ValteMex.Licensing.Framework.Interfaces
{
    #region Aliases

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    #endregion

    internal interface ILicenseBinaryFormatter
    {
        byte[] Serialize(ILicense license);
        ILicense Deserialize(byte[] license);
    }
    internal interface ILicenseManagerInternal : Framework.ILicenseManagerGen3, Framework.ILicenseManager
    {
        IProductLicense GetLicense(string appName, int licenseVersion, LicenseType licenseType);
        IProductLicense GetLicense(string appName, string appVersion, LicenseType licenseType);
        IProductLicense GetLicense(string productName, Version appVersion, bool interactive, DateTime productRtmDate);
        IProductLicense[] GetLicenses(string appName, int licenseVersion, LicenseType licenseType);
        IProductLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck, bool ignoreAntiFlooding);
        bool RemoveLicense(string appName, int licenseVersion, string activationKey);
        bool RemoveLicense(string appName, string appVersion, string activationKey);
        void StoreLicense(string appName, int licenseVersion, LicenseType type, byte[] licenseBytes);
        IEnumerable<OfflineDeactivation.OfflineDeactivationReceipt> GetOfflineDeactivationReceipts(IEnumerable<string> activationKeys);
        IEnumerable<IProductLicense> ResetLicenses(IEnumerable<IProductLicense> licensesToReset, HttpProxyDetails proxySettings);
    }

    internal interface ILicenseStore
    {
        /// <summary>
        /// Stores-updates license on a given place, byte[] version
        /// </summary>
        /// <param name="licenseBytes">Encrypted license to store</param>
        void StoreLicense(byte[] licenseBytes);

        /// <summary>
        /// Stores license
        /// </summary>
        /// <param name="license">Instance of SWLicense</param>
        void StoreLicense(ILicense license);

        /// <summary>
        /// Storing license, with information which key to replace, useful for maintenance upgrade
        /// </summary>
        void StoreLicense(ILicense license, string previousActivationKey);

        /// <summary>
        /// Method that updates aditional license data.
        /// </summary>
        /// <param name="appName">Application name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="additionalData">Additional licence data</param>
        void UpdateAdditionalLicenseData(
            string appName,
            int licenseVersion,
            AdditionalLicenseData additionalData);

        /// <summary>
        /// Method that reads additional license information.
        /// </summary>
        /// <returns>Additional license data.</returns>
        /// <exception cref="System.ArgumentException">Application name is whitespace.</exception>
        AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion);

        /// <summary>
        /// Deletes existing license container from the store.
        /// </summary>
        /// <param name="appName">Application name which license container should be deleted.</param>
        void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, UInt32 licenseFamilyId);
        void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, UInt32 licenseFamilyId, string activationKey);
        void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, UInt32 licenseFamilyId, string activationKey, string fingerPrint);
        /// <summary>
        /// Returns all licenses for all applications ever stored in Swlicensing Framework
        /// </summary>
        List<SortedList<DateTime, ILicense>> RetrieveLicenses();

        /// <summary>
        /// Returns all known licenses for a specific application
        /// </summary>
        /// <param name="appName">Application name</param>
        /// <param name="type">License Type</param>
        SortedList<DateTime, ILicense> RetrieveLicenses(string appName, LicenseType type);

        SortedList<DateTime, ILicense> RetrieveLicenses(string appName, int licenseVersion, LicenseType type);
	
        /// <summary>
        /// Method that lazyly creates and returns license unique id.
        /// </summary>
        /// <param name="appName">Application name</param>
        /// <param name="licenseVersion">License version</param>
        /// <returns>License unique id.</returns>
        byte[] GetOrCreateSerialNumber(string appName, int licenseVersion);

        /// <summary>
        /// Method that lazyly creates and returns license unique id.
        /// </summary>
        /// <param name="appName">Application name</param>
        /// <param name="licenseVersion">License version</param>
        /// <returns>License unique id.</returns>
        byte[] GetOrCreateSerialNumber(string appName, int licenseVersion, bool createIfNotFound);

        /// <summary>
        /// Method that determines if framework has rights to write to license store.
        /// </summary>
        /// <returns>True if framework can write to license store. False otherwise.</returns>
        bool CanWriteToLicenseStore();

        /// <summary>
        /// Get value of internal state hint used for quick check if store changed
        /// </summary>
        /// <returns>Internal state hint</returns>
        Int64 GetInternalStateHint();

        /// <summary>
        /// Retrieves http proxy settings stored in license store.
        /// </summary>
        /// <returns>Http proxy details</returns>
        HttpProxyDetails GetHttpProxySettings();

        /// <summary>
        /// Saves http proxy settings to license store.
        /// </summary>
        /// <param name="settings">Settings to be saved in license store.</param>
        void SaveHttpProxySettings(HttpProxyDetails settings);

        /// <summary>
        /// Tries to ensure singleton previledges for background sync operation of
        /// a given license.
        /// </summary>
        /// <param name="license">License, for which we want to attempt syncing. License signature will
        /// be used as license key.</param>
        /// <param name="parameters">Parameters for consideration.</param>
        /// <param name="force">Override all restrictions.</param>
        /// <returns>False if license is being synced and hence sync operation should not run.</returns>
        bool AcquireRightToSync(IProductLicense license, LicenseSyncParameters parameters, bool force);
    }

    /// <summary>
    /// Interface defining data access layer for license store
    /// </summary>
    internal interface ILicenseStoreDAL
    {
        /// <summary>
        /// Creates license container for an instance of Valtemex product on this machine.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="serialNumber">Serial number for given product.</param>
        void CreateLicenseContainer(string appName, int licenseVersion, byte[] serialNumber);

        /// <summary>
        /// Updates license container for an instance of Valtemex product on this machine.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="newSerialNumber">Serial number for given product.</param>
        void UpdateLicenseContainer(string appName, int licenseVersion, byte[] newSerialNumber);

        /// <summary>
        /// Updates appplication specific license data.
        /// </summary>
        /// <param name="appName">Name of an applicaiton whose containter we wish to update</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="additionalData">Additional license data to update with</param>
        void UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData additionalData);

        /// <summary>
        /// Stores serial number for given valtemex product.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="type">License type</param>
        /// <param name="licenseData">License encrypted</param>
        void StoreLicenseData(string appName, int licenseVersion, LicenseType type, byte[] licenseData, UInt32 licenseFamilyId);

        /// <summary>
        /// Retrieves all of the license data for given product.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="type">License Type</param>
        SortedList<DateTime, byte[]> RetrieveLicenseData(string appName, int licenseVersion, LicenseType type);

        /// <summary>
        /// Retrieves all of the license data for all products.
        /// </summary>
        List<SortedList<DateTime, byte[]>> RetrieveLicenses();

        /// <summary>
        /// Remove license for specific product.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <param name="type">License type</param>
        /// <param name="licenseFamilyId">Unique identifier for license family (Rehost/Upgrade/Maintenace renewal)</param>
        void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, UInt32 licenseFamilyId);

        /// <summary>
        /// Get serial number for given product.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        byte[] GetSerialNumber(string appName, int licenseVersion);

        /// <summary>
        /// Get additional license data for particular product container.
        /// </summary>
        /// <param name="appName">Product name</param>
        /// <param name="licenseVersion">Licence version</param>
        AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion);

        /// <summary>
        /// Retrieves serial numbers of all installed products 
        /// </summary>
        /// <returns>List of the serial numbers</returns>
        List<byte[]> GetSerialNumbers();

        /// <summary>
        /// Retrieve install date
        /// </summary>
        DateTime GetLicenseInstallDate(string appName, int licenseVersion, LicenseType type);

        /// <summary>
        /// Get the last access date to license store, to indicate that license was checked
        /// </summary>
        DateTime GetLastAccessDate();

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <returns>Creation date</returns>
        DateTime GetCreationDate();

        /// <summary>
        /// Get time when the store was last updated. This can be used to check whether in-memory cached
        /// version is outdated and needs to be re-read
        /// </summary>
        /// <returns>number indicating internal DB state</returns>
        Int64 GetInternalStateHint();

        /* Settings for license framework */


        /// <summary>
        /// Save or create http proxy settings in license store.
        /// </summary>
        /// <param name="settings">http proxy settings</param>
        void StoreHttpProxySettings(HttpProxyDetails settings);

        /// <summary>
        /// Retrieves http proxy settings.
        /// </summary>
        /// <returns>HttpProxySettings object</returns>
        HttpProxyDetails GetHttpProxySettings();

        /// <summary>
        /// Validates that license is not being checked by some other process,
        /// it does not means that it is being checked, also license can be
        /// checked at the same time more than once - but it is better than
        /// online service flood.
        /// </summary>
        /// <param name="license">License - data will be taken from license.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="force">Override the checks.</param>
        /// <returns>True, if license can be checked (really get the grant for this right from SWLCFW).
        /// Also true is returned, if we already have the grant from the past.</returns>
        bool AcquireRightToSync(IProductLicense license, LicenseSyncParameters parameters, bool force);

        /// <summary>
        /// Gets license container next free family id. This method is not thread safe.
        /// </summary>
        /// <param name="appName">Application name.</param>
        /// <param name="licenseVersion">Licence version</param>
        /// <returns>License container's next free family id.</returns>
        uint GetContainerNextFamilyId(string appName, int licenseVersion);

        /* Test API */
        uint GetContainerFamilyId(string appName, int licenseVersion, string activationKey, uint licenseFamilyId, ILicenseBinaryFormatter licenseFormatter);
        uint GetContainerFamilyId(string appName, int licenseVersion, string activationKey, uint licenseFamilyId, ILicenseBinaryFormatter licenseFormatter, string fingerPrint);
        void ResetForTesting();
        bool CanWriteToLicenseStore();
        void ConvertLicensesToLegacyFormat();
        bool IsLicenseOnBlacklist(string licfileHash);
        byte[] GetOrCreateSharedBytes();
        bool IsSerialUnique(byte[] serial);
        byte[] GetSerialNumber();
    }

    internal interface ILicenseValidator
    {
        /// <summary>
        /// Returns boolean value, indicating whether license data provided are valid or not.
        /// </summary>
        /// <param name="licenseData">Actual license data.</param>
        /// <param name="signature">Signature used to sign the data.</param>
        /// <param name="nodeLockInfo">The actual node lock information.</param>
        /// <param name="serialNumber">Serial Number.</param>
        /// <param name="type">License Type.</param>
        bool IsLicenseValid(byte[] licenseData, byte[] signature, byte[] nodeLockInfo, byte[] serialNumber, LicenseType type, byte licenseInterfaceRevision);
    }

    internal interface ISecurityVerify
    {
        bool VerifyDataUsingCertificate(byte[] dataToVerify, byte[] signedHash);
        bool VerifyNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision);
    }

    internal interface IUmidCalculator
    {
        OfflineActivation.UmidToolkit.UmidFormat Format { get; }
        byte Version { get; set; }
        byte[] RandomBytes { get; set; }
        byte[] HardwareSerial { get; set; }
        DateTime RtmDate { get; set; }
        Version ProductVersion { get; set; }
        int TemplateId { get; set; }
        bool TryParse(string umid);
    }
}

namespace ValteMex.Licensing.Framework.LARW
{
    #region Aliases

    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Web.Services.Protocols;
    using System.Runtime.InteropServices;
    using System.Xml.Schema;
    using System.Xml.Serialization.Configuration;
    using System.Configuration.Internal;
    using System.Text;
    using System.Drawing.Design;
    using System.Xml.XPath;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Resources;
    using System.Linq;
    using System.Web.Services;
    using Microsoft.Web.Services3;
    using Microsoft.Web.Services3.Design;
    using Microsoft.Web.Services3.Messaging;

    #endregion

    [GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void ActivateLicensesCompletedEventHandler(object sender, ActivateLicensesCompletedEventArgs e);

    /// <remarks/>
    [Serializable()]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public enum ActivationResultValues
    {

        /// <remarks/>
        Failure = 0,

        /// <remarks/>
        Success = 1,
    }

    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void CheckLicenseStatusCompletedEventHandler(object sender, CheckLicenseStatusCompletedEventArgs e);

    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetLicenseDetailsCompletedEventHandler(object sender, GetLicenseDetailsCompletedEventArgs e);

    /// <remarks/>
    [Serializable()]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlType(Namespace = "http://www.vendor.example/2012/licensing")]
    public enum LicenseStatus
    {
        /// <remarks/>
        Current,

        /// <remarks/>
        MaintenanceUpgrade,

        /// <remarks/>
        Upgrade,

        /// <remarks/>
        Downgrade,

        /// <remarks/>
        TierUpgrade,

        /// <remarks/>
        NoMaintenanceToActivate,

        /// <remarks/>
        AvailableUpgradeForDifferentVersion,

        /// <remarks/>
        Unknown,
    }

    /// <remarks/>
    [Serializable()]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public enum LicenseTypes
    {

        /// <remarks/>
        ValteMexClassic,

        /// <remarks/>
        ValteMexGen2,

        /// <remarks/>
        ValteMexGen3,
    }

    [GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void ResetLicensesCompletedEventHandler(object sender, ResetLicensesCompletedEventArgs e);

    [GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ResetLicensesGen3CompletedEventHandler(object sender, ResetLicensesGen3CompletedEventArgs e);

    /// <remarks/>
    [Serializable()]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public enum ResetResultValues
    {

        /// <remarks/>
        Failure = 0,

        /// <remarks/>
        Success = 1,
    }

    [GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    public delegate void UpdateRegistrationContactDetailsCompletedEventHandler(object sender, UpdateRegistrationContactDetailsCompletedEventArgs e);
}

namespace ValteMex.Licensing.Framework.OnlineOperations
{
    #region Aliases

    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Xml.Serialization.Configuration;
    using System.Configuration.Internal;

    #endregion

    internal enum OperationResultState
    {
        Unknown,
        Success,
        ConnectionError,
        OperationFailure,
    }
}

namespace ValteMex.Licensing.Framework.Store
{
    #region Aliases

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    #endregion

    internal interface ILicenseStoreFactory
    {
        Framework.Interfaces.ILicenseStore CreateLicenseStore();
    }
}
