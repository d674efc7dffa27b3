using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Claims;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Runtime.Versioning;
using System.Xml.Serialization;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml.Schema;
using System.IO.Compression;
using ValteMex.Logging;
using ValteMex.Orion.Licensing;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Models;
namespace ValteMex.Orion.Licensing.Emulation
{
    [DataContract(Name = "Gen3AdapterFeature", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class Gen3AdapterFeature
    {
        public Gen3AdapterFeature(string name, ulong value)
        {
            this.Name = name;
            // Available starts equal to MaxValue, so a legacy caller always sees the full feature
            // amount as unused; nothing here tracks consumption.
            this.MaxValue = this.Available = value;
        }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public ulong Available { get; set; }
        [DataMember]
        public ulong MaxValue { get; set; }
    }
}
namespace ValteMex.Orion.Licensing.Emulation
{
    /// <summary>
    /// This is a read-only snapshot of one license in the legacy wire shape. It shares the contract
    /// namespace used by the lease serialization.
    /// </summary>
    [DataContract(Name = "Gen3AdapterLicense", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class Gen3AdapterLicense
    {
        /// <summary>
        /// The source detail is kept only for the constructor; every exposed value is copied into
        /// serializable properties when the adapter is built.
        /// </summary>
        private readonly ILicenseDetail _gen4;
        public Gen3AdapterLicense(ILicenseDetail detail)
        {
            _gen4 = detail;
            LicenseType = _gen4.LicenseType;
            ProductName = _gen4.ProductName;
            // ProductVersion is filled from the license version, not from a product version
            // string. For example, a license version of 12 gives "12".
            ProductVersion = _gen4.LicenseVersion.ToString();
            LicenseVersion = _gen4.LicenseVersion;
            DisplayName = _gen4.DisplayName;
            ActivationKey = _gen4.ActivationKey;
            LicenseFamilyId = _gen4.LicenseFamilyId;
            Expiration = _gen4.Expiration;
            OriginalExpiration = _gen4.OriginalExpiration;
            ExpirationDaysLeft = _gen4.ExpirationDaysLeft;
            // Upgradable is always reported as true for every adapted license, whatever the source
            // license says.
            Upgradable = true;
            IsTempKey = _gen4.IsTempKey;
            MaintenanceExpiration = _gen4.MaintenanceExpiration;
            CustomerId = _gen4.CustomerId;
            // The installed product version is not known at this level, so it is always reported
            // as null with an empty specification.
            InstalledProductVersion = null;
            InstalledProductVersionSpecification = String.Empty;
            // Features is never null. A license without a feature map becomes an empty array, so
            // legacy callers can enumerate it without a null check. Each key/value pair becomes
            // one feature, keeping the source order.
            Features = _gen4.Features?.Select(x => new Gen3AdapterFeature(x.Key, x.Value)).ToArray() ?? new Gen3AdapterFeature[] { };
        }
        [DataMember]
        public LicenseType LicenseType { get; private set; }
        [DataMember]
        public string ProductName { get; private set; }
        [DataMember]
        public string ProductVersion { get; private set; }
        [DataMember]
        public int LicenseVersion { get; private set; }
        [DataMember]
        public string DisplayName { get; private set; }
        [DataMember]
        public string ActivationKey { get; private set; }
        [DataMember]
        public uint LicenseFamilyId { get; private set; }
        [DataMember]
        public DateTime Expiration { get; private set; }
        [DataMember]
        public DateTime OriginalExpiration { get; private set; }
        [DataMember]
        public int ExpirationDaysLeft { get; private set; }
        [DataMember]
        public bool Upgradable { get; private set; }
        [DataMember]
        public bool IsTempKey { get; private set; }
        [DataMember]
        public DateTime MaintenanceExpiration { get; private set; }
        [DataMember]
        public string CustomerId { get; private set; }
        [DataMember]
        public Version InstalledProductVersion { get; private set; }
        [DataMember]
        public string InstalledProductVersionSpecification { get; private set; }
        [DataMember]
        public Gen3AdapterFeature[] Features { get; private set; }
    }
}
namespace ValteMex.Orion.Licensing.Emulation
{
    /// <summary>
    /// Every query first asks for the inventory. When the inventory is unavailable or corrupt, it
    /// returns null instead of throwing or returning an empty result.
    /// </summary>
    public class Gen3AdapterLicenseManager
    {
        private readonly ILicenseServices _services;
        /// <summary>
        /// The calling assembly is taken in this constructor, so it identifies whoever created the
        /// manager and not this adapter's own assembly. That assembly chooses the service set.
        /// </summary>
        public Gen3AdapterLicenseManager() : this(new OrionLicenseServiceSource().Services(Assembly.GetCallingAssembly())) { }
        public Gen3AdapterLicenseManager(ILicenseServices services)
        {
            this._services = services;
        }
        public Gen3AdapterLicense GetLicense(string productName, string productVersion, bool interactive, System.DateTime productRtmDate)
        {
            var inventory = GetLicenseInventory();
            if (inventory == null)
            {
                return null;
            }
            // Only the major part of the dotted version is used as the license version. For
            // example, "12.4.1" gives 12. A non-numeric first part throws FormatException, and a
            // null version throws before the inventory is queried. The invariant culture keeps the
            // parsing the same under every locale.
            var licenseVersion = Int32.Parse(productVersion.Split('.')[0], CultureInfo.InvariantCulture);
            // A null type filter means no restriction on license type.
            var filter = inventory.GetLicenses(productName, licenseVersion, null);
            // When several licenses pass the effective filter, only the first one is returned.
            var gen4 = inventory.ApplyEffectiveFilter(filter).FirstOrDefault();
            if (gen4 == null)
            {
                return null;
            }
            return new Gen3AdapterLicense(gen4);
        }
        public Gen3AdapterLicense[] GetLicenses()
        {
            var inventory = GetLicenseInventory();
            if (inventory == null)
            {
                return null;
            }
            return inventory.GetLicenses().Select(x => new Gen3AdapterLicense(x)).ToArray();
        }
        public Gen3AdapterLicense[] GetActiveLicenses(bool NewestVersionOnly)
        {
            var inventory = GetLicenseInventory();
            if (inventory == null)
            {
                return null;
            }
            // The effective filter sees every installed license, not only those of one product.
            var licenses = inventory?.GetLicenses();
            // If the filter or projection yields null, the caller receives an empty array rather
            // than null. A missing inventory still yields null, from the check above.
            return inventory?.ApplyEffectiveFilter(licenses)?.Select(x => new Gen3AdapterLicense(x))?.ToArray() ?? new Gen3AdapterLicense[] { };
        }
        /// <summary>
        /// The hint is always zero, so callers comparing hints never see a change.
        /// </summary>
        public Int64 GetInternalStateHint()
        {
            return 0;
        }
        public string GetOfflineActivationString(string productName, uint version)
        {
            var inventory = GetLicenseInventory();
            var manager = _services.GetService<IOfflineManagement>();
            // Both the offline manager and a usable inventory are required. When either is
            // missing, no key is produced.
            if (manager == null || inventory == null)
            {
                return null;
            }
            // The unsigned version is cast to int in an unchecked context. Values above
            // Int32.MaxValue become negative.
            var license = inventory.Initialize(productName, (int)version);
            return manager.GetOfflineKey(license);
        }
        public Gen3AdapterLicense GetLicense(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, System.DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            var inventory = GetLicenseInventory();
            if (inventory == null)
            {
                return null;
            }
            // The product is described from the explicit license version. Unlike the string
            // overload, it is not parsed from productVersion.
            var customProduct = inventory.Initialize(productName, licenseVersion);
            // For the lease inventory shown here, this returns a fresh details object on each
            // call. The Rtm and Version set below are then not kept anywhere that the following
            // query reads.
            IProductVersionDetails versionDetails = inventory.ManageProductVersionDetails(customProduct);
            versionDetails.Rtm = productRtmDate;
            // A null version leaves the details' version untouched, while Rtm is always
            // overwritten.
            if (productVersion != null)
            {
                versionDetails.Version = productVersion;
            }
            // The query uses the name and version of the initialized product, so the inventory's
            // normalization of them applies.
            var filter = inventory.GetLicenses(customProduct.ProductName, customProduct.LicenseVersion);
            var gen4 = inventory.ApplyEffectiveFilter(filter).FirstOrDefault();
            if (gen4 == null)
            {
                return null;
            }
            return new Gen3AdapterLicense(gen4);
        }
        public Gen3AdapterLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, System.DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            var inventory = GetLicenseInventory();
            if (inventory == null)
            {
                return null;
            }
            // This is the same preparation as the single-license overload. The difference is that
            // every license surviving the effective filter is returned, possibly as an empty
            // array.
            var customProduct = inventory.Initialize(productName, licenseVersion);
            IProductVersionDetails versionDetails = inventory.ManageProductVersionDetails(customProduct);
            versionDetails.Rtm = productRtmDate;
            if (productVersion != null)
            {
                versionDetails.Version = productVersion;
            }
            var filter = inventory.GetLicenses(customProduct.ProductName, customProduct.LicenseVersion);
            return inventory.ApplyEffectiveFilter(filter).Select(x => new Gen3AdapterLicense(x)).ToArray();
        }
        public bool RemoveLicense(string appName, string appVersion, uint licenseFamilyId)
        {
            return false;
        }
        public bool RemoveLicense(string appName, int licenseVersion, uint licenseFamilyId)
        {
            return false;
        }
        public void SyncLicenses()
        {
            var manager = _services.GetService<IOnlineManagement>();
            var inventory = GetLicenseInventory();
            // Syncing is skipped silently when the online manager or the inventory is unavailable.
            if (manager != null && inventory != null)
            {
                // Wait blocks the caller until the online sync finishes. A failure in the task
                // surfaces as an AggregateException.
                manager.SyncLicenses(inventory.GetLicenses()).Wait();
            }
        }
        public bool RequestRegistrationContactInfo(string productName, int licenseVersion, bool topMost)
        {
            return false;
        }
        public string GetURLToRenewOrUpgaredeLicense(string productName, bool isRenew)
        {
            return null;
        }
        /// <summary>
        /// A corrupt inventory is treated exactly like a missing one, so every public query sees it
        /// as null.
        /// </summary>
        private ILicenseInventory GetLicenseInventory()
        {
            var inventory = _services.GetService<ILicenseInventory>();
            if (inventory == null || inventory.IsCorrupt)
            {
                return null;
            }
            return inventory;
        }
    }
}
namespace ValteMex.Orion.Licensing.Emulation
{
    /// <summary>
    /// This class serves local leases both as the inventory and as its own minimal service source.
    /// It is the only service it hands out.
    /// </summary>
    internal class LeaseInventory : ILicenseInventory, ILicenseServices
    {
        private readonly LocalLeases.ILeaseRepository _repository;
        public LeaseInventory(LocalLeases.ILeaseRepository repository)
        {
            // The repository is required because every query reloads from it.
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }
            _repository = repository;
        }
        /// <summary>
        /// Leases are never reported as corrupt, so the manager always accepts this inventory.
        /// </summary>
        public bool IsCorrupt => false;
        /// <summary>
        /// This builds an unsaved placeholder for the product with Unknown type, MinValue
        /// expiration and zero days left. It is not looked up in the leases, and details is
        /// ignored.
        /// </summary>
        public ILicenseDetail Initialize(string productName, int licenseVersion, ProductDetails details = null)
            => new LocalLeases.LicenseDetail { ProductName = productName, LicenseVersion = licenseVersion, LicenseType = LicenseType.Unknown, Expiration = DateTime.MinValue, ExpirationDaysLeft = 0 };
        public IEnumerable<ILicenseDetail> GetLicenses(string productName = null, int? licenseVersion = null, Func<LicenseType, bool> filter = null)
        {
            using (Log.Block())
            {
                // The package is reloaded on each call, so results reflect the file at call time.
                // Only effective leases are considered.
                var licences = _repository.Load().GetEffectiveLeases().AsEnumerable();
                if (productName != null)
                {
                    // The name match is ordinal and case-sensitive. The version is only applied
                    // together with a product name, so a version without a name filters nothing.
                    licences = licences.Where(x => string.Equals(x.License.ProductName, productName));
                    if (licenseVersion.HasValue)
                    {
                        licences = licences.Where(x => x.License.LicenseVersion == licenseVersion.Value);
                    }
                }
                if (filter != null)
                {
                    licences = licences.Where(x => filter(x.License.LicenseType));
                }
                // ToArray runs the query inside the log block, so loading and filtering are logged
                // together. The caller also gets a snapshot that later repository changes do not
                // affect.
                return licences.Select(x => x.License).ToArray();
            }
        }
        /// <summary>
        /// Effective filtering is delegated to a LicenseInventory wrapped around these leases, so
        /// the same rules apply as for installed licenses.
        /// </summary>
        public IEnumerable<ILicenseDetail> ApplyEffectiveFilter(IEnumerable<ILicenseDetail> licenses) => new LicenseInventory(this).ApplyEffectiveFilter(licenses);
        public IProductVersionDetails ManageProductVersionDetails(ILicenseDetail license) => new ProductVersionDetails();
        /// <summary>
        /// Leases carry no maintenance checks, so the result is always empty.
        /// </summary>
        public IEnumerable<MaintCheckResult> ExamineMaintenance(string productName, int licenseVersion, Version version, System.DateTime rtm) => Enumerable.Empty<MaintCheckResult>();
        /// <summary>
        /// Leases raise no change events, so subscribing and unsubscribing do nothing.
        /// </summary>
        public void Subscribe(EventHandler<EventArgs> listener) { }
        public void Unsubscribe(EventHandler<EventArgs> listener) { }
        /// <summary>
        /// Only ILicenseInventory resolves; every other service type gives null. Callers such as
        /// the manager then skip offline and online operations.
        /// </summary>
        public T GetService<T>() where T : class => typeof(T) == typeof(ILicenseInventory) ? this as T : null;
        private static readonly Log Log = new Log();
    }
}
namespace ValteMex.Orion.Licensing.Emulation
{
    [ExcludeFromCodeCoverage]
    public class ProductVersionDetails : IProductVersionDetails
    {
        public Version Version { get; set; }
        public DateTime? Rtm { get; set; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Triggers <see cref="License"/> uniform assignment.
    /// </summary>
    public interface IAssignmentChangeListener
    {
        /// <summary>
        /// Updates assignments.
        /// </summary>
        /// <param name="store">The target store</param>
        void Update(LicenseStore store);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Serves as a receipt that you can present to prove you left your device.
    /// </summary>
    public interface IDeactivationReceiptRepository
    {
        /// <summary>
        /// Initializes the receipt file. Or, recovers if it is severely corrupted.
        /// </summary>
        /// <returns>The receipt file.</returns>
        DeactivationReceiptFile InitializeFile();
        /// <summary>
        /// Stores the <paramref name="file"/> as a <see cref="DeactivationReceipt"/>.
        /// </summary>
        /// <param name="file">The deactivation to store.</param>
        /// <returns>The receipt token.</returns>
        Guid Save(DeactivationReceiptFile file);
        /// <summary>
        /// Finds a receipt on the <paramref name="receiptToken"/>.
        /// </summary>
        /// <param name="receiptToken">The receipt token to search for.</param>
        /// <returns>The receipt or, when cannot find the receipt, <see cref="DeactivationReceiptData.Empty"/>.</returns>
        DeactivationReceiptData FindOne(Guid receiptToken);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Gives access to persisted license assignments.
    /// </summary>
    public interface ILicenseAssignmentsRepository
    {
        /// <summary>
        /// Loads all license assignments immediately from the store file.
        /// </summary>
        /// <returns>A sequence of all <see cref="LicenseAssignment"/>.</returns>
        IReadOnlyCollection<LicenseAssignment> LoadAll();
        /// <summary>
        /// Replaces all license assignments and immediately saves to the store file.
        /// </summary>
        /// <param name="assignments">A sequence of license assignments.</param>
        /// <seealso cref="LoadAll"/>
        void ReplaceAll(IReadOnlyCollection<LicenseAssignment> assignments);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Stores and gives access to licenses and a consumer.
    /// </summary>
    /// <seealso cref="ILicenseConsumerIdentity" />
    /// <seealso cref="ILicenseKeeper" />
    /// <seealso cref="IComparable{ILicenseConsumer}" />
    public interface ILicenseConsumer : ILicenseConsumerIdentity, IEquatable<ILicenseConsumerIdentity>, ILicenseKeeper, IComparable<ILicenseConsumer>
    {
        /// <summary>
        /// Gets a type of the server.
        /// </summary>
        OrionServerType ServerType { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Represents a license family identity.
    /// </summary>
    public interface ILicenseFamilyIdentity : IEquatable<ILicenseFamilyIdentity>
    {
        /// <summary>
        /// Gets the license version.
        /// </summary>
        int LicenseVersion { get; }
        /// <summary>
        /// Gets the product name.
        /// </summary>
        string ProductName { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Represents a license identity.
    /// </summary>
    /// <seealso cref="ILicenseFamilyIdentity" />
    public interface ILicenseIdentity : IEquatable<ILicenseIdentity>, IComparable<ILicenseIdentity>, ILicenseFamilyIdentity, IEquatable<ILicenseFamilyIdentity>
    {
        /// <summary>
        /// Gets the license key.
        /// </summary>
        string LicenseKey { get; }
        /// <summary>
        /// Gets the amount to activate.
        /// </summary>
        int? AmountToActivate { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Defines properties used to configure a <see cref="License"/> object.
    /// </summary>
    public interface ILicenseInventorySettings
    {
        /// <summary>
        /// Gets a value indicating whether should display uninstalled product evaluations.
        /// </summary>
        bool DisplayUninstalledProductEvaluations { get; }
        /// <summary>
        /// Gets a value indicating whether should display non orion product licenses.
        /// </summary>
        bool DisplayNonOrionProductLicenses { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Stores and gives access licenses.
    /// </summary>
    public interface ILicenseKeeper
    {
        #region License.Accept
        /// <summary>
        /// Says whether can accept the license.
        /// </summary>
        /// <param name="licenseToAccept">The license to check.</param>
        /// <returns><c>true</c> when the license can be accepted, otherwise <c>false</c>.</returns>
        /// <remarks>Note that the value does not represent a state of the auto assignment flag.</remarks>
        bool CanAccept(License licenseToAccept);
        /// <summary>
        /// Accepts the <paramref name="licenseToAccept"/> and manages the <see cref="LicenseAssignment"/>.
        /// </summary>
        /// <param name="licenseToAccept">The license to accept.</param>
        /// <returns>A sequence of inserted licenses. When cannot accept the licenses, an empty sequence.</returns>
        IReadOnlyCollection<License> Accept(License licenseToAccept);
        /// <summary>
        /// Removes a license inner license identified by <paramref name="licenseToRemove"/> and manages the <see cref="LicenseAssignment"/>.
        /// </summary>
        /// <param name="licenseToRemove">The license to remove.</param>
        /// <returns><c>true</c> when removed; otherwise, <c>false</c>.</returns>
        bool Remove(ILicenseIdentity licenseToRemove);
        #endregion
        /// <summary>
        /// Returns the licenses currently held by this keeper.
        /// </summary>
        IReadOnlyCollection<License> GetLicenseInventory();
    }
    /// <summary>
    /// This trait decides acceptance against an explicit set of already assigned licenses, so a
    /// rule can be checked without a keeper instance.
    /// </summary>
    internal interface ILicenseKeeperTrait
    {
        /// <summary>
        /// Says whether can accept the license.
        /// </summary>
        /// <param name="licenseToAssign">The license to check.</param>
        /// <returns><c>true</c> when the license can be accepted, otherwise <c>false</c>.</returns>
        /// <remarks>Note that the value does not represent a state of the auto assignment flag.</remarks>
        bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Creates a <see cref="LicenseStore"/> instance.
    /// </summary>
    public interface ILicenseStoreFactory
    {
        /// <summary>
        /// Creates a <see cref="LicenseStore"/> initialized with a sequence of license assignments. The initialization is based on actual state like stored license attributes and libraries version.
        /// </summary>
        /// <param name="assignments">The assignments to initialize the store with.</param>
        /// <returns>A instance of a new license store.</returns>
        LicenseStore Create(IReadOnlyCollection<LicenseAssignment> assignments);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Verifies license assignments integrity for a license.
    /// </summary>
    public interface ILicenseStoreIntegrity
    {
        /// <summary>
        /// Ensures a license with uniform state.
        /// </summary>
        /// <param name="store">The store to reconcile.</param>
        /// <param name="assignments">All available assignments.</param>
        void Reconcile(LicenseStore store, IReadOnlyCollection<LicenseAssignment> assignments);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Loads or saves persisted <See cref="LicenseStore"/> instance.
    /// </summary>
    public interface ILicenseStoreRepository
    {
        /// <summary>
        /// Loads persisted license store.
        /// </summary>
        /// <param name="owner">
        /// User that is requesting the data.
        /// User must be a member of Administrator role only or represented by System.Security.Principal.WindowsIdentity.
        /// </param>
        /// <returns>Loaded store or a new instance of <see cref="LicenseStore"/> when could not load.</returns>
        LicenseStore Load(ClaimsPrincipal owner);
        /// <summary>
        /// Saves the license store.
        /// </summary>
        /// <param name="store">The store to save.</param>
        void Save(LicenseStore store);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Identifies a <see cref="OrionPool"/> instance.
    /// </summary>
    /// <seealso cref="IEquatable{OrionPoolIdentity}" />
    /// <seealso cref="ILicenseConsumerIdentity" />
    public interface IOrionPoolIdentity : IEquatable<IOrionPoolIdentity>, ILicenseConsumerIdentity, IEquatable<ILicenseConsumerIdentity>
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int Id { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Gives access to pool licenses.
    /// </summary>
    public interface IOrionPoolsRepository
    {
        /// <summary>
        /// Loads and retrieves all license assignments.
        /// </summary>
        /// <returns>A sequence of all the pools.</returns>
        IReadOnlyCollection<OrionPool> LoadAll();
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Identifies a <see cref="OrionServer"/> instance.
    /// </summary>
    public interface IOrionServerIdentity : IEquatable<IOrionServerIdentity>, ILicenseConsumerIdentity, IEquatable<ILicenseConsumerIdentity>
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int Id { get; }
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Gives access to all known Orion license store.
    /// </summary>
    public interface IOrionServersRepository
    {
        /// <summary>
        /// Loads and retrieves all license assignments.
        /// </summary>
        /// <returns>A sequence of all the servers.</returns>
        IReadOnlyCollection<OrionServer> LoadAll();
        /// <summary>
        /// Loads and retrieves license assignments for a <paramref name="hostName"/>.
        /// </summary>
        /// <param name="hostName">The Orion server to load assignments for.</param>
        /// <returns>A Orion server identified by <paramref name="hostName"/>.</returns>
        OrionServer LoadOne(string hostName);
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Generates a virtual license for licenses.
    /// </summary>
    public interface IVirtualLicenseFactory
    {
        /// <summary>
        /// Decorates a license with Orion platform feature(s).
        /// </summary>
        /// <param name="baseLicense">The license to decorate.</param>
        /// <returns>A new license with the Orion platform feature(s) or a <paramref name="baseLicense"/> when already existent.</returns>
        ILicenseDetail GetOrcLicense(ILicenseDetail baseLicense);
        /// <summary>
        /// Retrieves all the bundle virtual licenses for a <paramref name="baseLicense"/>.
        /// </summary>
        /// <param name="baseLicense">The license to put into bundle.</param>
        /// <returns>A sequence of virtual bundled licenses.</returns>
        IReadOnlyCollection<ILicenseDetail> GetBundleLicenses(ILicenseDetail baseLicense);
    }
}
namespace ValteMex.Orion.Licensing
{
    internal static class KnownDisplayNames
    {
        public const string SoC = "ValteMex Observability - Network Collector - Evaluation";
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// These keys are compared as exact strings against license feature names. The prefix constants
    /// are matched at the start of a feature name, and the delimiter inside a virtual module name.
    /// </summary>
    internal static class KnownFeatures
    {
        /// <summary>
        /// Polling engine.
        /// </summary>
        public const string PollingEngine = "Core.FeatureManager.Features.PollingEngine";
        /// <summary>
        /// Website.
        /// </summary>
        public const string Website = "Core.FeatureManager.Features.Website";
        /// <summary>
        /// Stackable polling engine (aka poller).
        /// </summary>
        public const string ExplicitStackable = "Core.FeatureManager.Features.StackablePollingEngine";
        /// <summary>
        /// Core Only testing.
        /// </summary>
        public const string CoreOnlyTesting = "Core.FeatureManager.Features.CoreOnlyTesting";
        /// <summary>
        /// HA pool limit.
        /// </summary>
        public const string HAPool = "Core.FeatureManager.MaxElementCount.HAPool";
        /// <summary>
        /// Advanced level of observability
        /// </summary>
        public const string ObservabilityAdvanced = "Core.FeatureManager.Features.Observability.Advanced";
        /// <summary>
        /// ValteMex Observability - Essentials
        /// </summary>
        public const string ObservabilityEssentials = "Core.FeatureManager.Features.Observability.Essentials";
        /// <summary>
        /// This indicates scalability level.
        /// </summary>
        /// <remarks>This is an initial support for observability network collector and its scalability aspects.</remarks>
        public const string Scalability = "ValteMex.Orion.Module.HA";
        /// <summary>
        /// Identifier of ValteMex Observability - Network Collector
        /// </summary>
        public const string ObservabilityNetworkCollector = "Core.FeatureManager.Features.SOC";
        /// <summary>
        /// Whether license is a single key install bundle.
        /// </summary>
        public const string BundleSingleKeyInstall = "ValteMex.Orion.Is.SingleKey";
        /// <summary>
        /// Prefix of virtual license that represents inner product enablement level.
        /// </summary>
        public const string VirtualModulePrefix = "ValteMex.Orion.Module.";
        /// <summary>
        /// Internal literal where inner product feature delimiter is.
        /// </summary>
        public const string VirtualModuleFeatureDelimiter = ".Feature.";
        /// <summary>
        /// Whether the license itself is a virtual license
        /// </summary>
        public const string VirtualLicense = "ValteMex.Orion.Is.Virtual";
        /// <summary>
        /// Prefix of virtual license declaring that feature should be overridden.
        /// </summary>
        public const string BundleFeatureOverridePrefix = "ValteMex.Orion.OverrideFeature.";
        /// <summary>
        /// Whether below license should be excluded from installed list of license.
        /// </summary>
        public const string HiddenLicense = "ValteMex.Orion.Is.Hidden";
        /// <summary>
        /// This is an initial support for additional pollers.
        /// </summary>
        public const string AssignmentLimit = "ValteMex.Orion.AssignmentLimit";
        /// <summary>
        /// Prefix of feature.
        /// </summary>
        public const string CoreFeatureManagerFeaturesPrefix = "Core.FeatureManager.Features.";
        /// <summary>
        /// Prefix of max limit.
        /// </summary>
        public const string CoreFeatureManagerMaxElementCountPrefix = "Core.FeatureManager.MaxElementCount.";
        /// <summary>
        /// Free icmp node.
        /// </summary>
        public const string CoreFeatureManagerFeaturesFreeICMPNode = "Core.FeatureManager.Features.FreeICMPNode";
    }
}
namespace ValteMex.Orion.Licensing
{
    internal static class KnownProductFamilies
    {
        /// <summary>
        /// Orion platform and products like NPM and IPAM.
        /// </summary>
        public const string Orion = "Orion";
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// A member of server family identity.
    /// </summary>
    public enum OrionServerType
    {
        /// <summary>
        /// Zero is the default for an unset server type.
        /// </summary>
        None = 0,
        MainPoller = 1,
        AdditionalPoller = 2,
        AdditionalWebsite = 3,
        FreePoller = 4,
    }
}
namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Contains all rates.
    /// </summary>
    internal static class PollingRate
    {
        /// <summary>
        /// Maximum amount of assignments by a polling engine.
        /// </summary>
        public const int MaxAssignmentsForAdditionalPollers = 4;
        /// <summary>
        /// Maximum amount of assignments by a main polling engine.
        /// </summary>
        public const int MaxAssignmentsForMainPollers = 3;
    }
}
namespace ValteMex.Orion.Licensing.Equivalence
{
    /// <summary>
    /// A comparer that checks for equivalent licenses.
    /// </summary>
    public interface ILicenseLikenessComparer
    {
        /// <summary>
        /// Checks wheter the <paramref name="x"/> is like the <paramref name="y"/> according the cmparison strategy defined idt the type.
        /// </summary>
        /// <typeparam name="T">The type of the license.</typeparam>
        /// <param name="x">The first license to check.</param>
        /// <param name="y">The secotn license to check.</param>
        /// <returns>Returns <value>true</value> when are considered alike, otherwise <value>false</value>.</returns>
        bool IsAlike<T>(LicenseLikenessModel<T> x, LicenseLikenessModel<T> y) where T : ILicenseDetail;
    }
}
namespace ValteMex.Orion.Licensing.Equivalence
{
    /// <summary>
    /// Evaluates priority to qualify licenses with.
    /// </summary>
    /// <typeparam name="T">The type of the license.</typeparam>
    /// <seealso cref="IComparer{T}" />
    public interface ILicensePriorityEvaluator<in T> : IComparer<T> where T : ILicenseDetail
    {
        /// <summary>
        /// Gets a priority of the <paramref name="license"/>.
        /// </summary>
        /// <param name="license">The license to evaluate a priority of.</param>
        /// <returns><see cref="LicensePriority"/> where a higher the value is, a higher the license priority is.</returns>
        LicensePriority GetLicensePriority(T license);
    }
}
namespace ValteMex.Orion.Licensing.Filters
{
    /// <summary>
    /// Gives access to persisted license filters that gets deprecated.
    /// </summary>
    public interface IDeprecatedLicenseFiltersRepository : ILicenseFiltersRepository
    {
        /// <summary>
        /// The identity of the license that should be installed in replacement.
        /// </summary>
        ILicenseFamilyIdentity SuccessorLicenseFamilyIdentity { get; }
    }
}
namespace ValteMex.Orion.Licensing.Filters
{
    using ValteMex.Orion.Licensing.Contract;
    /// <summary>
    /// Filter to apply to the reported license inventory.
    /// </summary>
    /// <remarks>
    /// Should be used to filter out licenses that have been replaced with alternative licenses, such as
    /// free versions of old licenses that have to be upgraded to their retail counterparts.
    /// </remarks>
    public interface ILicenseFilter
    {
        /// <summary>
        /// Filter identity.
        /// </summary>
        ILicenseFamilyIdentity LicenseFamilyIdentity { get; }
        /// <summary>
        /// Filter tag
        /// </summary>
        string Tag { get; }
        /// <summary>
        /// Filter license type.
        /// </summary>
        LicenseType? LicenseType { get; }
        /// <summary>
        /// Application mode
        /// </summary>
        LicenseFilterApplicationMode ApplicationMode { get; }
        /// <summary>
        /// Check if the specified license is matching the filter
        /// </summary>
        /// <returns>true if the license matches the filter</returns>
        bool Matches(ILicenseDetail licenseDetail);
    }
}
namespace ValteMex.Orion.Licensing.Filters
{
    using ValteMex.Orion.Licensing.Contract;
    /// <summary>
    /// Gives access to persisted license filters.
    /// </summary>
    public interface ILicenseFiltersRepository
    {
        /// <summary>
        /// Loads all license filters immediately from the store file.
        /// </summary>
        /// <returns>A sequence of all <see cref="ILicenseFilter"/>>.</returns>
        IReadOnlyCollection<ILicenseFilter> LoadAll();
        /// <summary>
        /// Adds license filter into the repository.
        /// </summary>
        /// <param name="licenseFamilyIdentity">The identity of the license to filter.</param>
        /// <param name="tag">Optionalfilter tag.</param>
        /// <param name="licenseType">Optional filter license type.</param>
        /// <param name="applicationMode">The filter application mode.</param>
        /// <returns><c>true</c> when added, otherwise <c>false</c>.</returns>
        bool AddLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag = null, LicenseType? licenseType = null, LicenseFilterApplicationMode applicationMode = LicenseFilterApplicationMode.Late);
        /// <summary>
        /// Removes a license filter that matches a license installed.
        /// </summary>
        /// <param name="licenseFamilyIdentity">The identity of the license to stop filtering.</param>
        /// <returns><c>true</c> when removed, otherwise <c>false</c>.</returns>
        bool RemoveLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity);
        /// <summary>
        /// Removes a license filter that has a specific tag inside
        /// </summary>
        /// <param name="filterTag">The tag of the filter</param>
        /// <returns><c>true</c> when removed, otherwise <c>false</c>.</returns>
        bool RemoveLicenseFilter(string filterTag);
    }
}
namespace ValteMex.Orion.Licensing.Helpers
{
    /// <summary>
    /// Helper for managing licenses.
    /// </summary>
    internal interface ILicenseServiceHelper
    {
        /// <summary>
        /// Determines whether command channel license already exist and have to be activated.
        /// </summary>
        bool ExistActiveComLicense();
        /// <summary>
        /// Gets names of the products for which is license and has to be activated.
        /// </summary>
        /// <returns>Names of the products.</returns>
        IEnumerable<string> GetProductsToBeActivated();
    }
}
namespace ValteMex.Orion.Licensing.Initialization
{
    /// <summary>
    /// This module inventory keeps results between calls until InvalidateCache is called.
    /// </summary>
    internal interface ICachedModuleInventory : IModuleInventory
    {
        /// <summary>
        /// Drops cached modules so that the next Modules call reads them again.
        /// </summary>
        void InvalidateCache();
    }
}
namespace ValteMex.Orion.Licensing.Initialization
{
    internal interface ILicenseInventoryFactory
    {
        /// <summary>
        /// Builds an inventory on top of the given services.
        /// </summary>
        ILicenseInventory Create(ILicenseServices licenseServices);
    }
}
namespace ValteMex.Orion.Licensing.Initialization
{
    internal interface ILicenseServicesInitiator<out T> where T : ILicenseServices
    {
        /// <summary>
        /// These are the services produced by initialization; they are meaningful once
        /// InitializeServices has run.
        /// </summary>
        T LicenseServices { get; }
        bool InitializeServices();
        bool InitializeBackgroundSync();
        /// <summary>
        /// Configures license services using provided function
        /// </summary>
        bool ConfigureProxy(Func<ILicenseServices, bool> configureProxy);
        /// <summary>
        /// Purges extraneous Observability evaluation until only one remains
        /// </summary>
        bool PurgeExtraneousAdditionalBlanketLicenses();
        /// <summary>
        /// Removes product licences that do not match any components.
        /// </summary>
        /// <returns>true if execution was successfully performed; otherwise, false.</returns>
        bool PurgeProductLicences(out bool somethingToPurge, IEnumerable<string> exceptFor = null);
        /// <summary>
        /// Filters out any expired evaluations from the license inventory
        /// </summary>
        bool FilterOutExpiredLicences(IEnumerable<string> exceptFor = null);
        /// <summary>
        /// Indicates whether ValteMex Observability evaluation license has been activated in the installation
        /// </summary>
        bool HasObservabilityEvalBeenActivated();
        /// <summary>
        /// Forces evaluations to expire; the flag says whether licenses are processed as part of
        /// it.
        /// </summary>
        bool ForceExpireEvals(bool processLicenses);
        /// <summary>
        /// Expires the evaluation of one product and license version.
        /// </summary>
        bool ExpireEval(string productName, int licenseVersion);
    }
}
namespace ValteMex.Orion.Licensing.Initialization
{
    internal interface IModuleInventory
    {
        /// <summary>
        /// Lists the modules known to the installation.
        /// </summary>
        IEnumerable<ModuleInventory.Entry> Modules();
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Originates version of source of all local leases.
    /// </summary>
    /// <seealso cref="LeasePackage.Version"/>
    public static class SerializationContract
    {
        /// <summary>
        /// Single namespace dedicated for the serialization.
        /// </summary>
        public const String Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing";
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Settings for a lease factory.
    /// </summary>
    public interface ILeaseFactorySettings
    {
        /// <summary>
        /// The maximum amount of time of a lease life span.
        /// </summary>
        TimeSpan LeaseLifeSpan { get; }
        /// <summary>
        /// The maximum amount of tolerable time of a lease tollerance.
        /// </summary>
        TimeSpan LeaseLifeSpanTolerance { get; }
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Represents a factory that creates a <see cref="LeasePackage"/>.
    /// </summary>
    public interface ILeasePackageFactory
    {
        /// <summary>
        /// Creates a package for an <paramref name="server"/>, for an instance.
        /// </summary>
        /// <param name="server">The server to leases for.</param>
        /// <returns>The initialized brand new lease package.</returns>
        LeasePackage CreateFor(OrionServer server);
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Persists the leases of this computer.
    /// </summary>
    public interface ILeaseRepository
    {
        /// <summary>
        /// Looks for a lease that will expire in specific <paramref name="expireIn"/>.
        /// </summary>
        /// <param name="expireIn">The amount of time to expire in.</param>
        /// <param name="validToUtc">The timestamp of all the leases in stored package.</param>
        /// <returns><c>true</c> when found, otherwise <c>false</c></returns>
        bool AnyLeaseExpiresIn(TimeSpan expireIn, out DateTime validToUtc);
        /// <summary>
        /// Serializes the <paramref name="package"/> to disk.
        /// </summary>
        /// <param name="package">The package to save.</param>
        void Save(LeasePackage package);
        /// <summary>
        /// Reads the store file and deserializes its content.
        /// </summary>
        /// <returns>The package representing all the lease saved.</returns>
        LeasePackage Load();
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Persists the license lease package somewhere.
    /// </summary>
    public interface ILeaseStoreFile
    {
        /// <summary>
        /// Opens the lease package for reading.
        /// </summary>
        Stream OpenRead();
        /// <summary>
        /// Opens the lease package for writing.
        /// </summary>
        Stream OpenWrite();
        /// <summary>
        /// Says whether a lease package is already stored.
        /// </summary>
        bool Exists();
        /// <summary>
        /// Returns the machine-wide location of the lease store.
        /// </summary>
        string GetMachineStorePath();
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Transforms the license from older source into a local lease.
    /// </summary>
    public interface ILicenseLeaseAdapter
    {
        /// <summary>
        /// Tries to convert the snapshot to a new lease form.
        /// </summary>
        /// <param name="licenseSnapshot">The snapshot of license.</param>
        /// <returns><c>true</c> it it was successully converted, otherwise <c>false</c>.</returns>
        bool AdaptLicense(LicenseDetail licenseSnapshot);
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Reads active leases effective for this local machine.
    /// </summary>
    public interface ILocalLeaseReader
    {
        /// <summary>
        /// Reads the active (not expired) leases collection that are valid for this local machine.
        /// </summary>
        /// <returns>All the loaded active valid lease package.</returns>
        LeasePackage GetLocalLeasePackage();
    }
}
namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Represents a factory that creates a local lease reader.
    /// </summary>
    public interface ILocalLeaseReaderFactory
    {
        /// <summary>
        /// Created a local lease reader instance.
        /// </summary>
        /// <returns>The instance of the reader.</returns>
        ILocalLeaseReader Create();
    }
}
namespace ValteMex.Orion.Licensing.ObjectsCreation
{
    /// <summary>
    /// Classic IoC container abstraction.
    /// </summary>
    /// <seealso cref="IDisposable" />
    internal interface IIoCContainer : IDisposable
    {
        /// <summary>
        /// A child container sees the parent's bindings. Disposing it is separate from disposing
        /// the parent.
        /// </summary>
        IIoCContainer GetChildContainer();
        /// <summary>
        /// Gets the specified bound object.
        /// </summary>
        /// <typeparam name="T">A type of object to retrieve.</typeparam>
        /// <returns>An instnace of bound <paramref name="T"/> object.</returns>
        /// <exception cref="TypeResolutionException">Thrown when not found.</exception>
        T Get<T>() where T : class;
        /// <summary>
        /// Gets the specified bound object.
        /// </summary>
        /// <typeparam name="T">A type of object to retrieve.</typeparam>
        /// <param name="name">The type binding name.</param>
        /// <param name="resolved">Resolved object or <c>null</c> when was not resolved.</param>
        /// <returns><c>true</c> when resolved; for instance, the <paramref name="resolved"/> is not <c>null</c></returns>
        bool TryGet<T>(string name, out T resolved) where T : class;
        #region Get<T> Overloads
        /// <summary>
        /// Gets the specified bound object.
        /// </summary>
        /// <typeparam name="T">A type of object to retrieve.</typeparam>
        /// <param name="parameters">The parameters to initialize type with.</param>
        /// <returns>An instnace of bound <paramref name="T"/> object.</returns>
        /// <exception cref="TypeResolutionException">Thrown when not found.</exception>
        T Get<T>(IDictionary<string, object> parameters) where T : class;
        #endregion
        #region Binding Overloads
        /// <summary>
        /// A singleton binding resolves to one shared instance for every request.
        /// </summary>
        void BindAsSingleton<TService, TImplementation>() where TService : class where TImplementation : class, TService;
        void BindAsSingleton<TService>() where TService : class;
        /// <summary>
        /// Constant bindings always hand back the given object; the named form is what TryGet looks
        /// up by name.
        /// </summary>
        void BindToConstant<TService>(TService constant) where TService : class;
        void BindToConstant<TService>(TService constant, string name) where TService : class;
        void Bind<TService>() where TService : class;
        void Bind<TService, TImplementation>() where TService : class where TImplementation : class, TService;
        void Bind<TService, TImplementation>(string name) where TService : class where TImplementation : class, TService;
        /// <summary>
        /// The factory method receives the container, so it can resolve other bindings itself.
        /// </summary>
        void BindToMethod<TService>(Func<IIoCContainer, TService> bindFunc) where TService : class;
        #endregion
    }
}
namespace ValteMex.Orion.Licensing.Services
{
    /// <summary>
    /// Encapsulates all required flavors of a license service.
    /// </summary>
    internal interface IOrionLicenseServices : ILicenseServices
    {
        /// <summary>
        /// Gets the internal status of the license services and Primary store.
        /// </summary>
        /// <returns>New status object.</returns>
        LicenseServicesStatus GetStatus();
        /// <summary>
        /// Adds additional stored hardware details to store. The hardware details will be considered when matching hardware.
        /// </summary>
        /// <param name="hardwareDetails">Hardware details binary data in the same format as received from GetCurrentHardware</param>
        bool RememberRemoteHardware(byte[] hardwareDetails);
        /// <summary>
        /// Adds current machine hardware details to stored hardware details. The hardware details will be considered when matching hardware.
        /// </summary>
        bool RememberCurrentHardware();
        /// <summary>
        /// Validate current hardware.
        /// </summary>
        bool ValidateCurrentHardware();
        /// <summary>
        /// Initializes the primary store even when it is already initialized.
        /// </summary>
        void ForceInitializePrimaryStore();
        /// <summary>
        /// Resets the persisted license repository; the result says whether it succeeded.
        /// </summary>
        bool ResetPersistentLicenseRepository();
        /// <summary>
        /// Makes the next module query read module data again instead of using the cached list.
        /// </summary>
        void InvalidateCachedModuleInventory();
    }
}
