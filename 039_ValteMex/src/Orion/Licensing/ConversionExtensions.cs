/*
 * Converts licensing objects between the internal Gen4 and local-lease models and the Contract
 * types used at the service boundary, in both directions. Composite objects convert by calling the
 * member-level overloads: a lease package converts its machine identity and its leases, each lease
 * converts its license detail, and each detail converts its feature and string lists and its
 * license type. Enum mappings go through exhaustive switches that throw on any unlisted value, so
 * adding an enum member means adding a case in each direction. Consumers travel as "POOL:n" or
 * "SERVER:n" text ids, and FromContract(ConsumerIdentity) parses the same shape that FormatId
 * writes. No state is shared between calls, and every method except the enum mappings rejects a
 * null input with ArgumentNullException.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.Contract;
using ValteMex.Orion.Licensing.Filters;
using ValteMex.Orion.Licensing.LocalLeases;
using LeasePackage = ValteMex.Orion.Licensing.LocalLeases.LeasePackage;
using LicenseLease = ValteMex.Orion.Licensing.LocalLeases.LicenseLease;
using MachineIdentity = ValteMex.Orion.Licensing.LocalLeases.MachineIdentity;
using LicenseString = ValteMex.Licensing.Gen4.Models.LicenseString;
using LicenseFeature = ValteMex.Licensing.Gen4.Models.LicenseFeature;

namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Stateless extension methods only; many share the names ToContract and FromContract, so the
    /// overload that runs is chosen by the static type of the argument, and casting a value to a
    /// wider type can route it to a different mapping.
    /// </summary>
    public static class ConversionExtensions
    {
        /// <summary>
        /// Takes the activation key as the license key and casts the primary quantity to a nullable
        /// int for the amount to activate, the same field choice that ToLicenseResult(OnlineResult)
        /// makes.
        /// </summary>
        public static ILicenseIdentity ToIdentity(this ILicenseDetail license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return new LicenseIdentity(license.ActivationKey, license.LicenseVersion, license.ProductName, (int?)license.PrimaryQuantity);
        }

        /// <summary>
        /// Keeps only version and product name, dropping the key and quantity that ToIdentity
        /// carries.
        /// </summary>
        public static ILicenseFamilyIdentity ToFamilyIdentity(this ILicenseDetail license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return new LicenseFamilyIdentity(license.LicenseVersion, license.ProductName);
        }

        /// <summary>
        /// Parsing ignores case, so "mainpoller" and "MainPoller" give the same value.
        /// </summary>
        public static OrionServerType ParseServerType(this string serverTypeString)
        {
            OrionServerType serverType;
            // Enum.TryParse returns false for a null or empty string, so those inputs reach the
            // throw below rather than producing a default value.
            if (Enum.TryParse(serverTypeString, true, out serverType))
                return serverType;

            // The rejected text is passed as the actual value, so it shows in the exception
            // message.
            throw new ArgumentOutOfRangeException("serverTypeString", serverTypeString, string.Empty);
        }

        /// <summary>
        /// Rebuilds a local lease package from the contract by converting the machine identity and
        /// the lease list through their own FromContract overloads; a null IssuedTo or Leases makes
        /// those overloads throw ArgumentNullException.
        /// </summary>
        public static LeasePackage FromContract(this Contract.LeasePackage contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            // IssuedOnUtc is copied as it is, with no conversion to UTC.
            return new LeasePackage
            {
                IssuedOnUtc = contract.IssuedOnUtc,
                IssuedTo = contract.IssuedTo.FromContract(),
                Leases = contract.Leases.FromContract()
            };
        }

        /// <summary>
        /// Mirror of the FromContract above; IssuedTo and Leases must be non-null, because their
        /// ToContract overloads reject null.
        /// </summary>
        public static Contract.LeasePackage ToContract(this LeasePackage package)
        {
            if (package == null)
                throw new ArgumentNullException("package");

            return new Contract.LeasePackage
            {
                IssuedOnUtc = package.IssuedOnUtc,
                IssuedTo = package.IssuedTo.ToContract(),
                Leases = package.Leases.ToContract()
            };
        }

        /// <summary>
        /// The contract's LicenseKey and AmountToActivate go straight into the identity's
        /// constructor, in key, version, product, amount order.
        /// </summary>
        public static LicenseIdentity FromContract(this Contract.LicenseIdentity contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new LicenseIdentity(
                contract.LicenseKey,
                contract.LicenseVersion,
                contract.ProductName,
                contract.AmountToActivate
            );
        }

        /// <summary>
        /// Materialises the result into an array, so the source is enumerated once and a null
        /// element throws ArgumentNullException from the single-item overload.
        /// </summary>
        public static LicenseIdentity[] FromContract(this IEnumerable<Contract.LicenseIdentity> contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return contract.Select(x => x.FromContract()).ToArray();
        }

        /// <summary>
        /// Each element goes through the single-identity overload below; the array is built at
        /// once, so later changes to the source are not reflected.
        /// </summary>
        public static Contract.LicenseIdentity[] ToContract(this IEnumerable<ILicenseIdentity> license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return license.Select(x => x.ToContract()).ToArray();
        }

        /// <summary>
        /// Copies the four identity fields one to one, the inverse of
        /// FromContract(Contract.LicenseIdentity).
        /// </summary>
        public static Contract.LicenseIdentity ToContract(this ILicenseIdentity license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return new Contract.LicenseIdentity
            {
                LicenseKey = license.LicenseKey,
                LicenseVersion = license.LicenseVersion,
                ProductName = license.ProductName,
                AmountToActivate = license.AmountToActivate
            };
        }

        /// <summary>
        /// Flattens a license and its optional Detail into one contract object; a null Detail
        /// leaves name, temp-key and expiration empty instead of throwing.
        /// </summary>
        public static Contract.License ToContract(this License license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            // ProductVersion becomes text, or null when it is absent.
            return new Contract.License
            {
                LicenseKey = license.LicenseKey,
                LicenseName = license.Detail?.DisplayName,
                LicenseVersion = license.LicenseVersion,
                ProductName = license.ProductName,
                ProductVersion = license.ProductVersion?.ToString(),
                LicenseType = license.Detail != null ? license.Detail.LicenseType.ToContract() : 0,
                Expiration = license.Detail == null ? null : new LicenseExpiration
                {
                    License = license.Detail.Expiration.ToUniversalTime(),
                    LicenseDays = license.Detail.ExpirationDaysLeft,
                    Maintenance = license.Detail.MaintenanceExpiration.ToUniversalTime(),
                    MaintenanceDays = license.Detail.CalculateMaintenanceDaysLeft()
                },
                AmountToActivate = license.AmountToActivate,
                AssignedTo = license.AssignedTo.ToContract(),
                CanActivate = license.CanActivateOrUpgrade,
                CanDeactivate = license.CanDeactivate,
                IsTempKey = license.Detail?.IsTempKey ?? false,
                IsHidden = license.IsHidden,
                IsSingleKey = license.HasBundleSingleKeyInstallFeature(),
                IsSubscription = license.IsSubscription
            };
        }

        /// <summary>
        /// Builds the same fields as the License conversion and adds expiry status and the filters
        /// that matched this license.
        /// </summary>
        public static Contract.FilteredLicense ToContract(this ValteMex.Orion.Licensing.FilteredLicense license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return new Contract.FilteredLicense
            {
                LicenseKey = license.LicenseKey,
                LicenseName = license.Detail?.DisplayName,
                LicenseVersion = license.LicenseVersion,
                ProductName = license.ProductName,
                ProductVersion = license.ProductVersion?.ToString(),
                LicenseType = license.Detail != null ? license.Detail.LicenseType.ToContract() : 0,
                Expiration = license.Detail == null
                    ? null
                    : new LicenseExpiration
                    {
                        License = license.Detail.Expiration.ToUniversalTime(),
                        LicenseDays = license.Detail.ExpirationDaysLeft,
                        Maintenance = license.Detail.MaintenanceExpiration.ToUniversalTime(),
                        MaintenanceDays = license.Detail.CalculateMaintenanceDaysLeft(),
                        IsExpired = license.Detail.IsExpired
                    },
                AmountToActivate = license.AmountToActivate,
                AssignedTo = license.AssignedTo?.ToContract(),
                CanActivate = license.CanActivateOrUpgrade,
                CanDeactivate = license.CanDeactivate,
                IsTempKey = license.Detail?.IsTempKey ?? false,
                IsHidden = license.IsHidden,
                IsSingleKey = license.HasBundleSingleKeyInstallFeature(),
                IsSubscription = license.IsSubscription,
                FilteredBy = license.FilteredBy == null ? new List<LicenseFilter>() : license.FilteredBy.Select(f => f.ToContract()).ToList()
            };
        }

        /// <summary>
        /// Copies tag, application mode and license type directly; the family goes through
        /// ToContract(ILicenseFamilyIdentity), which throws ArgumentNullException when the filter
        /// has no family.
        /// </summary>
        public static LicenseFilter ToContract(this ILicenseFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");

            return new LicenseFilter
            {
                LicenseFamily = ToContract(filter.LicenseFamilyIdentity),
                Tag = filter.Tag,
                ApplicationMode = filter.ApplicationMode,
                LicenseType = filter.LicenseType,
            };
        }

        /// <summary>
        /// Carries the same two fields that ToFamilyIdentity keeps, version and product name.
        /// </summary>
        public static LicenseFamily ToContract(this ILicenseFamilyIdentity licenseFamily)
        {
            if (licenseFamily == null)
                throw new ArgumentNullException("licenseFamily");

            return new LicenseFamily
            {
                LicenseVersion = licenseFamily.LicenseVersion,
                ProductName = licenseFamily.ProductName
            };
        }

        /// <summary>
        /// Maps each Gen4 license type to the contract member of the same name, except Unknown,
        /// which becomes None.
        /// </summary>
        public static ValteMex.Orion.Licensing.Contract.LicenseType ToContract(this ValteMex.Licensing.Gen4.Models.LicenseType licenseType)
        {
            switch (licenseType)
            {
                // Fourteen cases here and fourteen in FromContract cover the same names, so a
                // value survives a round trip unchanged; for example Unknown becomes None and None
                // comes back as Unknown.
                case ValteMex.Licensing.Gen4.Models.LicenseType.Unknown:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.None;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Static:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Static;
                case ValteMex.Licensing.Gen4.Models.LicenseType.UsageAdministrative:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.UsageAdministrative;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Consumable:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Consumable;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Subscription:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Subscription;
                case ValteMex.Licensing.Gen4.Models.LicenseType.UsagePerCore:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.UsagePerCore;
                case ValteMex.Licensing.Gen4.Models.LicenseType.UsagePerResource:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.UsagePerResource;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Evaluation:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Evaluation;
                case ValteMex.Licensing.Gen4.Models.LicenseType.EvalExtension:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.EvalExtension;
                case ValteMex.Licensing.Gen4.Models.LicenseType.FreeTool:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.FreeTool;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Commercial:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Commercial;
                case ValteMex.Licensing.Gen4.Models.LicenseType.Beta:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.Beta;
                case ValteMex.Licensing.Gen4.Models.LicenseType.VolumeCommercial:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.VolumeCommercial;
                case ValteMex.Licensing.Gen4.Models.LicenseType.MSP:
                    return ValteMex.Orion.Licensing.Contract.LicenseType.MSP;
                // Any value not listed, including an integer cast to the enum, throws instead of
                // falling back to None.
                default:
                    throw new ArgumentOutOfRangeException("licenseType", licenseType, string.Empty);
            }
        }

        /// <summary>
        /// Inverse of the mapping above; the cases are in a different order but pair the same
        /// names.
        /// </summary>
        public static ValteMex.Licensing.Gen4.Models.LicenseType FromContract(this ValteMex.Orion.Licensing.Contract.LicenseType contract)
        {
            switch (contract)
            {
                case ValteMex.Orion.Licensing.Contract.LicenseType.None:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Unknown;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Static:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Static;
                case ValteMex.Orion.Licensing.Contract.LicenseType.UsagePerResource:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.UsagePerResource;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Consumable:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Consumable;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Subscription:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Subscription;
                case ValteMex.Orion.Licensing.Contract.LicenseType.UsagePerCore:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.UsagePerCore;
                case ValteMex.Orion.Licensing.Contract.LicenseType.UsageAdministrative:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.UsageAdministrative;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Evaluation:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Evaluation;
                case ValteMex.Orion.Licensing.Contract.LicenseType.EvalExtension:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.EvalExtension;
                case ValteMex.Orion.Licensing.Contract.LicenseType.FreeTool:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.FreeTool;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Commercial:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Commercial;
                case ValteMex.Orion.Licensing.Contract.LicenseType.Beta:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.Beta;
                case ValteMex.Orion.Licensing.Contract.LicenseType.VolumeCommercial:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.VolumeCommercial;
                case ValteMex.Orion.Licensing.Contract.LicenseType.MSP:
                    return ValteMex.Licensing.Gen4.Models.LicenseType.MSP;
                // A contract value added without a case here fails at run time with
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("contract", contract, string.Empty);
            }
        }

        /// <summary>
        /// Parses an id of the form KIND:number into a pool or server identity; for example
        /// "SERVER:12" gives a server identity with id 12.
        /// </summary>
        public static ILicenseConsumerIdentity FromContract(this Contract.ConsumerIdentity contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            // RemoveEmptyEntries drops empty pieces, so "POOL::3" also splits into two parts and
            // is accepted, while "POOL:" gives one part and fails.
            var splitted = contract.Id.Split(new []{":"}, StringSplitOptions.RemoveEmptyEntries);
            // More than one colon with text between, such as "POOL:1:2", gives three parts and is
            // rejected here.
            if (splitted.Length != 2)
                throw new ArgumentException("Could not parse consumer identity. The value must be of form 'POOL:1' or 'SERVER:1'. Provided value " + contract.Id, "contract");

            // The kind is upper-cased with the invariant culture, so "pool:1" is accepted and the
            // result does not depend on the current culture.
            switch (splitted[0].ToUpperInvariant())
            {
                case "POOL":
                    // Convert.ToInt32 throws FormatException for non-numeric text and
                    // OverflowException for numbers outside the int range.
                    return new OrionPoolIdentity(Convert.ToInt32(splitted[1]));
                case "SERVER":
                    return new OrionServerIdentity(Convert.ToInt32(splitted[1]));
                default:
                    throw new ArgumentException("Could not parse consumer identity. The value must be of form 'POOL:1' or 'SERVER:1'. Provided value " +contract.Id, "contract");
            }
        }

        /// <summary>
        /// Passes FromContract as a method group; the compiler picks the single ConsumerIdentity
        /// overload from the element type.
        /// </summary>
        public static ILicenseConsumerIdentity[] FromContract(this IEnumerable<Contract.ConsumerIdentity> contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return contract.Select(FromContract).ToArray();
        }

        /// <summary>
        /// Each consumer goes through ToContract(ILicenseConsumer), so any consumer that is neither
        /// a server nor a pool makes the whole call throw.
        /// </summary>
        public static Contract.LicenseConsumer[] ToContract(this IEnumerable<ILicenseConsumer> consumers)
        {
            if (consumers == null)
                throw new ArgumentNullException("consumers");

            return consumers.Select(x => x.ToContract()).ToArray();
        }

        /// <summary>
        /// Produces only the text id, without display name or server type, using the same FormatId
        /// helpers that ToContract uses.
        /// </summary>
        public static Contract.ConsumerIdentity ToContractIdentity(this ILicenseConsumer consumer)
        {
            if (consumer == null)
                throw new ArgumentNullException("consumer");

            // Server is tested before pool; a type matching both would be treated as a server.
            var server = consumer as OrionServer;
            if (server != null)
                return new ConsumerIdentity { Id = FormatId(server) };

            var pool = consumer as OrionPool;
            if (pool != null)
                return new ConsumerIdentity { Id = FormatId(pool) };

            throw new ArgumentOutOfRangeException("consumer", consumer, string.Empty);
        }

        /// <summary>
        /// Dispatches on the runtime type to the private overloads below, which add display name
        /// and server type to the id.
        /// </summary>
        public static Contract.LicenseConsumer ToContract(this ILicenseConsumer consumer)
        {
            if (consumer == null)
                throw new ArgumentNullException("consumer");

            var server = consumer as OrionServer;
            // The argument's static type is OrionServer here, so overload resolution picks the
            // private OrionServer overload instead of calling this method again.
            if (server != null)
                return ToContract(server);

            var pool = consumer as OrionPool;
            if (pool != null)
                return ToContract(pool);

            throw new ArgumentOutOfRangeException("consumer", consumer, string.Empty);
        }

        /// <summary>
        /// The pool's own DisplayName becomes the consumer's display name.
        /// </summary>
        private static Contract.LicenseConsumer ToContract(this OrionPool pool)
        {
            if (pool == null)
                throw new ArgumentNullException("pool");

            return new LicenseConsumer
            {
                Id = FormatId(pool),
                DisplayName = pool.DisplayName,
                ConsumerType = ConsumerType.OrionPool,
                ServerType = pool.ServerType.ToContract()
            };
        }

        /// <summary>
        /// A server has no display name of its own, so its host name is used.
        /// </summary>
        private static Contract.LicenseConsumer ToContract(this OrionServer server)
        {
            if (server == null)
                throw new ArgumentNullException("server");

            return new LicenseConsumer
            {
                Id = FormatId(server),
                DisplayName = server.HostName,
                ConsumerType = ConsumerType.OrionServer,
                ServerType = server.ServerType.ToContract()
            };
        }

        /// <summary>
        /// Maps the five server roles one to one by name; any other value throws rather than
        /// becoming None.
        /// </summary>
        public static Contract.OrionServerType ToContract(this OrionServerType serverType)
        {
            switch (serverType)
            {
                case OrionServerType.None:
                    return Contract.OrionServerType.None;
                case OrionServerType.MainPoller:
                    return Contract.OrionServerType.MainPoller;
                case OrionServerType.AdditionalPoller:
                    return Contract.OrionServerType.AdditionalPoller;
                case OrionServerType.AdditionalWebsite:
                    return Contract.OrionServerType.AdditionalWebsite;
                case OrionServerType.FreePoller:
                    return Contract.OrionServerType.FreePoller;
                default:
                    throw new ArgumentOutOfRangeException("serverType", serverType, string.Empty);
            }
        }

        /// <summary>
        /// Writes the "POOL:n" shape that FromContract(ConsumerIdentity) parses back.
        /// </summary>
        private static string FormatId(IOrionPoolIdentity pool)
        {
            return string.Format("POOL:{0}", pool.Id);
        }

        /// <summary>
        /// Writes the "SERVER:n" shape; together with the pool form these are the only two prefixes
        /// the parser accepts.
        /// </summary>
        private static string FormatId(IOrionServerIdentity server)
        {
            return string.Format("SERVER:{0}", server.Id);
        }

        /// <summary>
        /// Copies every detail field one to one; the license type goes through
        /// FromContract(LicenseType), and features and strings become read-only collections.
        /// </summary>
        public static Orion.Licensing.LocalLeases.LicenseDetail FromContract(this Contract.LicenseDetail contract)
        {
	        if (contract == null)
		        throw new ArgumentNullException("contract");

	        return new Orion.Licensing.LocalLeases.LicenseDetail
	        {
                IsExpired = contract.IsExpired,
				IsTempKey = contract.IsTempKey,
				IsReleaseCandidate = contract.IsReleaseCandidate,
				LicenseType = contract.LicenseType.FromContract(),
				ProductName = contract.ProductName,
				LicenseVersion = contract.LicenseVersion,
				DisplayName = contract.DisplayName,
				ActivationKey = contract.ActivationKey,
				LicenseFamilyId = contract.LicenseFamilyId,
				Expiration = contract.Expiration,
				OriginalExpiration = contract.OriginalExpiration,
				MaintenanceExpiration = contract.MaintenanceExpiration,
				ExpirationDaysLeft = contract.ExpirationDaysLeft,
				CustomerId = contract.CustomerId,
				Thumbprint = contract.Thumbprint,
				PrimaryQuantity = contract.PrimaryQuantity,
		        Features = contract.Features.FromContract(),
                Strings = contract.Strings.FromContract()
	        };
        }

        /// <summary>
        /// Field-for-field inverse of the FromContract above; an unmapped license type throws from
        /// ToContract(LicenseType).
        /// </summary>
        public static Contract.LicenseDetail ToContract(this Orion.Licensing.LocalLeases.LicenseDetail detail)
        {
	        if (detail == null)
		        throw new ArgumentNullException("detail");

	        return new Contract.LicenseDetail
	        {
                IsExpired = detail.IsExpired,
				IsTempKey = detail.IsTempKey,
				IsReleaseCandidate = detail.IsReleaseCandidate,
				LicenseType = detail.LicenseType.ToContract(),
				ProductName = detail.ProductName,
				LicenseVersion = detail.LicenseVersion,
				DisplayName = detail.DisplayName,
				ActivationKey = detail.ActivationKey,
				LicenseFamilyId = detail.LicenseFamilyId,
				Expiration = detail.Expiration,
				OriginalExpiration = detail.OriginalExpiration,
				MaintenanceExpiration = detail.MaintenanceExpiration,
				ExpirationDaysLeft = detail.ExpirationDaysLeft,
				CustomerId = detail.CustomerId,
				Thumbprint = detail.Thumbprint,
				PrimaryQuantity = detail.PrimaryQuantity,
				Features = detail.Features.ToContract(),
				Strings = detail.Strings.ToContract()
	        };
        }

        /// <summary>
        /// Copies key and value; the same shape is used for features below.
        /// </summary>
        public static Contract.LicenseString ToContract(this LicenseString licenseString)
        {
            if (licenseString == null)
                throw new ArgumentNullException("licenseString");

            return new Contract.LicenseString
            {
                Key = licenseString.Key,
                Value = licenseString.Value
            };
        }

        /// <summary>
        /// Builds a new list, so the contract does not share storage with the source.
        /// </summary>
        public static List<Contract.LicenseString> ToContract(this IEnumerable<LicenseString> strings)
        {
            if (strings == null)
                throw new ArgumentNullException("strings");

            // The method group resolves to the single LicenseString overload above.
            return strings.Select(ToContract).ToList();
        }

        public static Contract.LicenseFeature ToContract(this LicenseFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            return new Contract.LicenseFeature
            {
                Key = feature.Key,
                Value = feature.Value
            };
        }

        /// <summary>
        /// The list is filled at once; a null element throws from the single-feature overload.
        /// </summary>
        public static List<Contract.LicenseFeature> ToContract(this IEnumerable<LicenseFeature> features)
        {
            if (features == null)
                throw new ArgumentNullException("features");

            return features.Select(ToContract).ToList();
        }

        /// <summary>
        /// The wrapped list is built here, so the read-only collection is a snapshot, not a live
        /// view of the contract data.
        /// </summary>
        public static ReadOnlyCollection<LicenseFeature> FromContract(this IEnumerable<Contract.LicenseFeature> contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new ReadOnlyCollection<LicenseFeature>(contract.Select(FromContract).ToList());
        }

        /// <summary>
        /// Passes key and value to the feature's constructor, the inverse of
        /// ToContract(LicenseFeature).
        /// </summary>
        public static LicenseFeature FromContract(this Contract.LicenseFeature contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new LicenseFeature(contract.Key, contract.Value);
        }

        /// <summary>
        /// Same snapshot approach as for features: convert to a list, then wrap it as read-only.
        /// </summary>
        public static ReadOnlyCollection<LicenseString> FromContract(this IEnumerable<Contract.LicenseString> contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new ReadOnlyCollection<LicenseString>(contract.Select(FromContract).ToList());
        }

        public static LicenseString FromContract(this Contract.LicenseString contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new LicenseString(contract.Key, contract.Value);
        }

        /// <summary>
        /// Copies the validity window as it is and converts the leased license through
        /// FromContract(LicenseDetail), so a lease without a license throws ArgumentNullException.
        /// </summary>
        public static LicenseLease FromContract(this Contract.LicenseLease contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new LicenseLease
            {
                ValidFromUtc = contract.ValidFromUtc,
                ValidToUtc = contract.ValidToUtc,
                License = contract.License.FromContract()
            };
        }

        /// <summary>
        /// Returns a list rather than an array, matching the Leases property that
        /// LeasePackage.FromContract assigns.
        /// </summary>
        public static List<LicenseLease> FromContract(this IEnumerable<Contract.LicenseLease> contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return contract.Select(x => x.FromContract()).ToList();
        }

        /// <summary>
        /// Inverse of the lease FromContract; the license detail goes through
        /// ToContract(LicenseDetail).
        /// </summary>
        public static Contract.LicenseLease ToContract(this LicenseLease lease)
        {
            if (lease == null)
                throw new ArgumentNullException("lease");

            return new Contract.LicenseLease
            {
                ValidFromUtc = lease.ValidFromUtc,
                ValidToUtc = lease.ValidToUtc,
                License = lease.License.ToContract()
            };
        }

        public static List<Contract.LicenseLease> ToContract(this IEnumerable<LicenseLease> leases)
        {
            if (leases == null)
                throw new ArgumentNullException("leases");

            return leases.Select(x => x.ToContract()).ToList();
        }

        /// <summary>
        /// The same optional message is attached to every result in the batch.
        /// </summary>
        public static LicenseResult[] ToLicenseResult(this IEnumerable<License> license, string message = null)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return license.Select(x => x.ToLicenseResult(message)).ToArray();
        }

        /// <summary>
        /// Builds the identity inline from the license's key, version, product and amount, the same
        /// four fields as ToContract(ILicenseIdentity).
        /// </summary>
        public static LicenseResult ToLicenseResult(this License license, string message = null)
        {
            if (license == null)
                throw new ArgumentNullException("license");

	        return new LicenseResult
		        {
			        Message = message,
			        License = new Contract.LicenseIdentity
				        {
					        LicenseKey = license.LicenseKey,
					        LicenseVersion = license.LicenseVersion,
					        ProductName = license.ProductName,
					        AmountToActivate = license.AmountToActivate
				        }
		        };
        }

        /// <summary>
        /// Each online result is converted by the single-result overload below, picked by the
        /// element type.
        /// </summary>
        public static LicenseResult[] ToLicenseResult(this IEnumerable<ValteMex.Licensing.Gen4.Models.OnlineResult> result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return result.Select(ToLicenseResult).ToArray();
        }

        /// <summary>
        /// The message is the last error's text, or null when the operation reported no error.
        /// </summary>
        public static LicenseResult ToLicenseResult(this ValteMex.Licensing.Gen4.Models.OnlineResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new LicenseResult
            {
                Message = result.LastError == null ? null : result.LastError.Message,
                License = new Contract.LicenseIdentity
                {
                    LicenseKey = result.License.ActivationKey,
                    LicenseVersion = result.License.LicenseVersion,
                    ProductName = result.License.ProductName,
                    AmountToActivate = (int?)result.License.PrimaryQuantity,
                }
            };
        }

        /// <summary>
        /// Copies the server id and host name that identify the machine a lease package was issued
        /// to.
        /// </summary>
        public static ValteMex.Orion.Licensing.LocalLeases.MachineIdentity FromContract(this Contract.MachineIdentity contract)
        {
            if (contract == null)
                throw new ArgumentNullException("contract");

            return new MachineIdentity
                {
                    OrionServerId = contract.OrionServerId,
                    HostName = contract.HostName
                };
        }

        /// <summary>
        /// Inverse of the machine FromContract; used for the IssuedTo member when a lease package
        /// is sent back out.
        /// </summary>
        public static Contract.MachineIdentity ToContract(this MachineIdentity identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");

            return new Contract.MachineIdentity
            {
                OrionServerId = identity.OrionServerId,
                HostName = identity.HostName
            };
        }

        /// <summary>
        /// Copies the count of available assignments and converts the assignments' own elements
        /// into the consumer list.
        /// </summary>
        public static Contract.ValidAssignments ToContract(this ValidAssignments assignments)
        {
            if (assignments == null)
                throw new ArgumentNullException("assignments");

            return new Contract.ValidAssignments
            {
                AvailableAssignments = assignments.AvailableAssignments,
                Consumers = assignments.AsEnumerable().ToContract()
            };
        }
    }
}
