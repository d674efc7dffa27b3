/*
 * A WCF data contract that describes an installed module: its product names and tags, version and
 * hotfix, licensing, and the plugins and queries it brings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Common.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Module.Models;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The contract name and namespace fix the serialized names, so renaming the class or its
    /// properties changes the wire format only if a DataMember name follows the property.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ModuleInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ModuleInfo
    {
        /// <summary>
        /// The four lists start empty, so new instances never hold null there.
        /// DataContractSerializer does not run constructors, so a deserialized instance keeps null
        /// for any list missing from the message.
        /// </summary>
        public ModuleInfo()
        {
            AdditionalLicenses = new List<AdditionalLicense>();
            ElementCountQueries = new List<ElementCountQuery>();
            AlertQueryDefinitions = new List<AlertQueryDefinition>();
            DiscoveryPlugins = new List<DiscoveryPluginInfo>();
        }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string ProductDisplayName { get; set; }

        [DataMember]
        public string ProductShortName { get; set; }

        [DataMember]
        public string HotfixVersion { get; set; }

        /// <summary>
        /// Nullable, so a missing hotfix number stays null instead of becoming 0.
        /// </summary>
        [DataMember]
        public int? HotfixVersionNumber { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string ProductLicense { get; set; }

        [DataMember]
        public string LicenseVersion { get; set; }

        [DataMember]
        public string ProductTag { get; set; }

        [DataMember]
        public string NavigationTabName { get; set; }

        [DataMember]
        public string LicenseInfo { get; set; }

        [DataMember]
        public string LicenseName { get; set; }

        [DataMember]
        public IList<AdditionalLicense> AdditionalLicenses { get; set; }

        [DataMember]
        public IList<ElementCountQuery> ElementCountQueries { get; set; }

        [DataMember]
        public IList<AlertQueryDefinition> AlertQueryDefinitions { get; set; }

        [DataMember]
        public IList<DiscoveryPluginInfo> DiscoveryPlugins { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null unless assigned.
        /// </summary>
        [DataMember]
        public CustomPropertiesPlugin CustomPropertiesPlugin { get; set; }

        /// <summary>
        /// Marked obsolete without error, so using it compiles with a warning; IsRequired = false
        /// lets messages leave it out.
        /// </summary>
        [DataMember(IsRequired = false)]
        [Obsolete("Tabs are now text based, so images are no longer required.")]
        public string TabImageAppPath { get; set; }

        [DataMember]
        public RemoveOldOnetimeJobResultsInfo RemoveOldJobResult { get; set; }

        [DataMember]
        public bool IsScalable { get; set; }

        [DataMember]
        public bool EncryptedConnectionString { get; set; }

        [DataMember]
        public bool DisableFooter { get; set; }

        [DataMember]
        public string ValidateUpdateNotification { get; set; }

        [DataMember]
        public DatabaseRequirements DatabaseRequirements { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null unless assigned.
        /// </summary>
        [DataMember]
        public string[] BundledProductTags { get; set; }
    }
}
