/*
 * Describes one installable resource: its display name, type, public and internal URIs,
 * conditions, size and checksum, MSI identity, install and uninstall commands, location and
 * resource needs. The members marked as required must be present when the contract is read.
 * Optional members set EmitDefaultValue to false, so a member left at its default is not written
 * at all. Clone produces a copy whose condition list can be changed without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract]
    public class Resource
    {
        [DataMember(Name = "DisplayName", IsRequired = true)]
        public string DisplayName { get; set; }

        [DataMember(Name = "Type", IsRequired = true)]
        public ResourceType Type { get; set; }

        [DataMember(Name = "Uri", IsRequired = true)]
        public Uri Uri { get; set; }

        [DataMember(Name = "InternalUri", IsRequired = true)]
        public Uri InternalUri { get; set; }

        [DataMember(Name = "Conditions", IsRequired = true)]
        public IEnumerable<ConditionBase> Conditions { get; set; }

        [DataMember(Name = "Size", IsRequired = true)]
        public long Size { get; set; }

        [DataMember(Name = "Checksum", IsRequired = true)]
        public string Checksum { get; set; }

        [DataMember(Name = "MsiProductVersion", IsRequired = true)]
        [JsonConverter(typeof(VersionConverter))]
        public Version MsiProductVersion { get; set; }

        /// <summary>
        /// When a member is left as Guid.Empty it is left out of the output, and a reader that
        /// finds no value gets Guid.Empty again.
        /// </summary>
        [DataMember(Name = "MsiUpgradeCode", IsRequired = false, EmitDefaultValue = false)]
        public Guid MsiUpgradeCode { get; set; }

        [DataMember(Name = "MsiProductCode", IsRequired = false, EmitDefaultValue = false)]
        public Guid MsiProductCode { get; set; }

        [DataMember(Name = "CommandLine", IsRequired = false, EmitDefaultValue = false)]
        public string CommandLine { get; set; }

        [DataMember(Name = "UninstallCmd", IsRequired = false, EmitDefaultValue = false)]
        public string UninstallCmd { get; set; }

        [DataMember(Name = "InstallationLocation", IsRequired = true)]
        public InstallationLocation InstallationLocation { get; set; }

        /// <summary>
        /// A value of zero is treated the same way, so zero and "not specified" cannot be told
        /// apart once the data has been serialized.
        /// </summary>
        [DataMember(Name = "RequiredInstallationSpaceMbytes", IsRequired = false, EmitDefaultValue = false)]
        public int RequiredInstallationSpaceMbytes { get; set; }

        [DataMember(Name = "RequiredMemoryInMbytes", IsRequired = false, EmitDefaultValue = false)]
        public int RequiredMemoryInMbytes { get; set; }

        /// <summary>
        /// The default false is never written, so only true appears in the output.
        /// </summary>
        [DataMember(Name = "SkipFilesInUseDialog", IsRequired = false, EmitDefaultValue = false)]
        public bool SkipFilesInUseDialog { get; set; }

        /// <summary>
        /// Each condition is cloned into a new array, so the concrete collection type becomes an
        /// array and null entries stay null. Every other member is assigned directly, which means
        /// reference types such as the URIs and the version are shared with the source object.
        /// </summary>
        public Resource Clone() => new Resource
        {
            DisplayName = DisplayName,
            Type = Type,
            Uri = Uri,
            InternalUri = InternalUri,
            Conditions = Conditions?.Select(c => c?.Clone()).ToArray(),
            Size = Size,
            Checksum = Checksum,
            MsiProductVersion = MsiProductVersion,
            MsiUpgradeCode = MsiUpgradeCode,
            MsiProductCode = MsiProductCode,
            CommandLine = CommandLine,
            UninstallCmd = UninstallCmd,
            InstallationLocation = InstallationLocation,
            RequiredInstallationSpaceMbytes = RequiredInstallationSpaceMbytes,
            RequiredMemoryInMbytes = RequiredMemoryInMbytes,
            SkipFilesInUseDialog = SkipFilesInUseDialog
        };
    }
}
