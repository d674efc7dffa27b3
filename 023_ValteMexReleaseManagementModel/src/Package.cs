/*
 * Describes one catalog package: identity, version and dates, licensing, system requirements,
 * resources, dependencies, features with their conditions, stage data and installer codes, all
 * serialized opt-in through DataMember. Nested objects come from other model types, and Clone
 * builds a copy by calling each one's own Clone. Name goes through ToUpercaseConverter, which
 * uppercases it on read and write only when the serializer's Context.Context is the very object
 * stored in ToUpercaseConverter.Enabled, compared by reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract, SuppressMessage( "ReSharper", "InconsistentNaming" ), SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public sealed class Package
    {
        // metadata
        [DataMember( Name = "Name", IsRequired = true )]
        [JsonConverter(typeof(ToUpercaseConverter))]
        public string Name { get; set; } // GUID, ^[A-Za-z0-9_]{1,30}$

        [DataMember( Name = "DisplayName", IsRequired = true )]
        public string DisplayName { get; set; }

        [DataMember( Name = "CodeName", IsRequired = false )]
        public string CodeName { get; set; } //	"Spices"

        [DataMember( Name = "Type", IsRequired = true )]
        public PackageType Type { get; set; }

        [DataMember( Name = "PackageFamily", IsRequired = true )]
        public string PackageFamily { get; set; }

        [DataMember( Name = "Description", IsRequired = true )]
        public string Description { get; set; }

        /// <summary>
        /// VersionConverter stores the System.Version as a dotted string, for example "2019.2.1.0",
        /// rather than as an object with Major and Minor fields.
        /// </summary>
        [DataMember( Name = "Version", IsRequired = true )]
        [JsonConverter(typeof(VersionConverter))]
        public Version Version { get; set; }

        [DataMember( Name = "DisplayVersion", IsRequired = true )]
        public string DisplayVersion { get; set; } //"2019.2.1 SR2"

        /// <summary>
        /// IsoDateTimeConverter writes ISO 8601 text; EmitDefaultValue false drops the member when
        /// it is null.
        /// </summary>
        [DataMember( Name = "ReleaseDate", IsRequired = false, EmitDefaultValue = false )]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ReleaseDate { get; set; }

        [DataMember( Name = "BuildDate", IsRequired = false, EmitDefaultValue = false )]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? BuildDate { get; set; }

        [DataMember( Name = "GeneralAvailabilityDate", IsRequired = false, EmitDefaultValue = false )]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? GeneralAvailabilityDate { get; set; }

        [DataMember( Name = "LicenseVersion", IsRequired = false, EmitDefaultValue = false ) ]
        public int? LicenseVersion { get; set; }

        [DataMember( Name = "LicenseName", IsRequired = false, EmitDefaultValue = false ) ]
        public string LicenseName { get; set; }

        /// <summary>
        /// IsRequired members must appear in the input or deserialization fails; with Json.NET an
        /// explicit null still satisfies the rule.
        /// </summary>
        [DataMember( Name = "SystemRequirements", IsRequired = true )]
        public SystemRequirements SystemRequirements { get; set; }

        [DataMember( Name = "Resources", IsRequired = true )]
        public List<Resource> Resources { get; set; }

        [DataMember( Name = "UpgradeFromVersions", IsRequired = true )]
        public VersionRange UpgradeFromVersions { get; set; }

        [DataMember( Name = "RequiredPackages", IsRequired = true )]
        public List<PackageReference> RequiredPackages { get; set; }

        /// <summary>
        /// Not required; Json.NET keeps the constructor's empty list when the member is absent,
        /// while FeatureConditions then stays null.
        /// </summary>
        [DataMember( Name = "Features", IsRequired = false )]
        public List<Feature> Features { get; set; }

        [DataMember( Name = "FeatureConditions", IsRequired = false )]
        public List<ConditionBase> FeatureConditions { get; set; }

        [DataMember( Name = "SupportedPackages", IsRequired = true )]
        public List<PackageReferenceRange> SupportedPackages { get; set; }

        [DataMember( Name = "Stage", IsRequired = true )]
        public ProductStage Stage { get; set; }

        [DataMember( Name = "StageNumber", IsRequired = true )]
        public int StageNumber { get; set; }

        [DataMember( Name = "Internal", IsRequired = true )]
        public InternalPackageData Internal { get; set; }

        /// <summary>
        /// Declared as IEnumerable, so Clone snapshots it with ToArray instead of sharing the
        /// sequence.
        /// </summary>
        [DataMember( Name = "CultureInfo", IsRequired = true )]
        public IEnumerable<string> CultureInfo { get; set; }

        [DataMember( Name = "IsAutomaticUpdateAvailable", IsRequired = true )]
        public bool IsAutomaticUpdateAvailable { get; set; }

        [DataMember( Name = "BranchName", IsRequired = false )]
        public string BranchName { get; set; }

        [DataMember( Name = "IsDefaultBranch", IsRequired = false )]
        public bool IsDefaultBranch { get; set; }

        /// <summary>
        /// With EmitDefaultValue false, a false value is left out of the output, and reading it
        /// back yields false again.
        /// </summary>
        [DataMember( Name = "ExplicitPromotion", IsRequired = false, EmitDefaultValue = false )]
        public bool ExplicitPromotion { get; set; }

        [DataMember( Name = "InstallerVersion", IsRequired = false )]
        [JsonConverter(typeof(VersionConverter))]
        public Version InstallerVersion { get; set; }

        /// <summary>
        /// A missing ProductCode, UpgradeCode or PatchCode deserializes as Guid.Empty, since Guid
        /// is a value type.
        /// </summary>
        [DataMember( Name = "ProductCode", IsRequired = false )]
        public Guid ProductCode { get; set; }

        [DataMember( Name = "UpgradeCode", IsRequired = false )]
        public Guid UpgradeCode { get; set; }

        [DataMember( Name = "PatchCode", IsRequired = false )]
        public Guid PatchCode { get; set; }

        /// <summary>
        /// Cloned through BuildData's own Clone, which gives the copy its own SwisSchemas array.
        /// </summary>
        [DataMember( Name = "BuildData", IsRequired = false )]
        public BuildData BuildData { get; set; }

        [DataMember( Name = nameof(IsDisabled), IsRequired = false, EmitDefaultValue = false )]
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Serializers that run this constructor see non-null Internal, RequiredPackages and
        /// Features even when the input omits them; other reference members, such as Resources and
        /// SupportedPackages, stay null.
        /// </summary>
        public Package()
        {
            // set default value
            Internal = new InternalPackageData();
            RequiredPackages = new List<PackageReference>();
            Features = new List<Feature>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first for the defaults, then replaces
        /// RequiredPackages; calling it with no references gives an empty list, while passing a
        /// null array makes ToList throw ArgumentNullException.
        /// </summary>
        public Package(string name, Version version, params PackageReference[] requiredPackages) : this()
        {
            Name = name;
            Version = version;
            RequiredPackages = requiredPackages.ToList();
        }

        public Package Clone()
        {
            // Each nested object and list is rebuilt through the element type's Clone, and a null
            // element stays null through ?.Clone(), so a Features list [f1, null] becomes [f1
            // copy, null]. Version instances are shared, but System.Version is immutable, so
            // sharing does not link the two packages. A member added to the class must also be
            // added here, or clones drop it.
            var result = new Package
            {
                Name = Name,
                DisplayName = DisplayName,
                CodeName = CodeName,
                Type = Type,
                PackageFamily = PackageFamily,
                Description = Description,
                Version = Version,
                DisplayVersion = DisplayVersion,
                ReleaseDate = ReleaseDate,
                BuildDate = BuildDate,
                GeneralAvailabilityDate = GeneralAvailabilityDate,
                LicenseVersion = LicenseVersion,
                LicenseName = LicenseName,
                SystemRequirements = SystemRequirements?.Clone(),
                Features = Features?.Select(p=> p?.Clone()).ToList(),
                FeatureConditions = FeatureConditions?.Select(p => p?.Clone()).ToList(),
                Resources = Resources?.Select(r => r?.Clone()).ToList(),
                UpgradeFromVersions = UpgradeFromVersions?.Clone(),
                RequiredPackages = RequiredPackages?.Select(reference => reference?.Clone()).ToList(),
                SupportedPackages = SupportedPackages?.Select(reference => reference?.Clone()).ToList(),
                Stage = Stage,
                StageNumber = StageNumber,
                Internal = Internal?.Clone(),
                CultureInfo = CultureInfo?.ToArray(),
                IsAutomaticUpdateAvailable = IsAutomaticUpdateAvailable,
                BranchName = BranchName,
                IsDefaultBranch = IsDefaultBranch,
                ExplicitPromotion = ExplicitPromotion,
                IsDisabled = IsDisabled,
                InstallerVersion = InstallerVersion,
                ProductCode = ProductCode,
                UpgradeCode = UpgradeCode,
                PatchCode = PatchCode,
                BuildData = BuildData?.Clone(),
            };

            return result;
        }
    }
}
