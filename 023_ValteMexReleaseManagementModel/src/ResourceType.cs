using System.Runtime.Serialization;

using JetBrains.Annotations;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.ReleaseManagement.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>
    /// RMS managed resource types.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Unknown and Payload type is reserved for situations when new kind of resources is required and we cannot / are not allowed to upgrade the RMS.
    /// User can always add any number of resources to the package and their content will copied from the package payload to the delivery, but RMS will ignore ie. won't try to recognize it.
    /// The BuildData refers to various internally generated data, or internal responsibilities of the RS.
    /// </para>
    /// <para>
    /// Normally the Packager derives the platform independence of a resource automatically by the file extension, in case of Unknown it is up to the .psm1 parsing package content to apply custom logic
    /// and decide the resource platform independence.
    /// </para>
    /// </remarks>
    [JsonConverter(typeof(StringEnumConverterExt))]
    public enum ResourceType
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        /// <remarks>
        /// The Packager won't copy it to the package and will be copied only if requested by the manual build.
        /// </remarks>
        [EnumMember(Value = "Unknown")]
        [Usage(IsInternal = true)]
        Unknown = default(int),

        /// <summary>
        /// Whole content is copied to the package.<br/>
        /// Usable on both, x64 and x86 platforms.
        /// </summary>
        [EnumMember(Value = "Exe")]
        [Usage(HasContent = true)]
        Exe,

        /// <summary>
        /// .Msi files are really tricky, so please do not use <see cref="ResourceType.Unknown"/> type for these due to new rules to analyze such file.<br/>
        /// - .Msi install packages are extracted by contained platform for include only appropriate InstallerDatabase_xxx.msi to package.<br/>
        /// - summary InstallerDatabase_All.msi is included on x86 plaform.<br/>
        /// - summary InstallerDatabase_All_x64.msi is included on x64 plaform.<br/>
        /// - .Msi resource for all types.
        /// </summary>
        [EnumMember(Value = "Msi")]
        [Usage(HasContent = true)]
        Msi,

        /// <summary>
        /// Similar rules as for .Msi resources, but for .Msp files.<br/>
        /// - .Msp install packages are extracted by contained platform for include only appropriate InstallerDatabase_xxx.msp to package.<br/>
        /// - summary InstallerDatabase_All.msp is included on x86 plaform.<br/>
        /// - summary InstallerDatabase_All_x64.msp is included on x64 plaform.<br/>
        /// - .Msp resource for all types.
        /// </summary>
        [EnumMember(Value = "Msp")]
        [Usage(HasContent = true)]
        Msp,

        /// <summary>
        /// Only use for interchange data between the Packager and RS.
        /// </summary>
        [EnumMember(Value = "Opkg")]
        [Usage(HasContent = true)]
        Opkg,

        /// <summary>
        /// Is removed from Release notes and placed to the resource manifest in the Releases stream folder.
        /// </summary>
        [EnumMember(Value = "ReleaseNotes")]
        ReleaseNotes,

        /// <summary>
        /// Is removed from the Orion status page and placed to the resource manifest in the Releases stream folder.
        /// </summary>
        [EnumMember(Value = "ProductInfo")]
        ProductInfo,

        /// <summary>
        /// Like Exe and Payload, this member is marked HasContent. Because the enum uses
        /// StringEnumConverterExt, an unrecognised resource name in JSON reads as Unknown, the zero
        /// value, which is marked IsInternal. Values are implicit, so inserting a member renumbers
        /// every later one.
        /// </summary>
        [EnumMember(Value = "MinimalRequirements")]
        [Usage(HasContent = true)]
        MinimalRequirements,

        /// <summary>
        /// The whole content is copied to the package.<br/>
        /// Usable in Azure DevOps for build trigger filtering, mostly obsolete now.
        /// </summary>
        [EnumMember(Value = "Payload")]
        [Usage(HasContent = true)]
        Payload,

        /// <summary>
        /// Any content is copied to the package, just shallow update the manifest.<br/>
        /// Used by the RS to put a custom intermediate files in the package, ie. /bin/setup.xml from the IM package project.
        /// </summary>
        [EnumMember(Value = "BuildData")]
        [Usage(IsInternal = true, HasContent = true)]
        BuildData,

        /// <summary>
        /// Any content is copied to the package and can be executed by RMS during the Installation.
        /// </summary>
        [EnumMember(Value = "Script")]
        Script,

        /// <summary>
        /// The reason shown when a product cannot be installed on Windows XP; there is no file to
        /// download for it.
        /// </summary>
        [EnumMember(Value = "XpDowngradeReason")]
        XpDowngradeReason,

        /// <summary>
        /// A source file kept under its original file name.
        /// </summary>
        [EnumMember(Value = "Source")]
        Source,

        /// <summary>
        /// A product's own installer (for example the SWA installer in the catalog).
        /// </summary>
        [EnumMember(Value = "Product")]
        Product,

        [EnumMember(Value = "Installer")]
        Installer,

        [EnumMember(Value = "HotfixInstaller")]
        HotfixInstaller,

        [EnumMember(Value = "PatchInstaller")]
        PatchInstaller,

        [EnumMember(Value = "Deb")]
        Deb,

        [EnumMember(Value = "NetFrameworkResource")]
        NetFrameworkResource,
        [EnumMember(Value = "NTAStandalone")]
        NTAStandalone,
    }
}
