/*
 * Maps short product identifiers to translated one-line product descriptions. The constructor
 * reads each description property once, passing its English text through the injected translator,
 * and stores the results in a dictionary keyed by identifier. GetDescription then looks an
 * identifier up in that dictionary and turns a missing entry into an empty string.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdateEngine
{
    public class ProductDescriptionProvider : IProductDescriptionProvider
    {
        readonly ITranslator translator;
        /// <summary>
        /// Filled once in the constructor; the default comparer makes keys case-sensitive, so "npm"
        /// does not match "NPM".
        /// </summary>
        readonly IDictionary<string, string> descriptionMapping;

        public ProductDescriptionProvider(ITranslator translator)
        {
            Require.NotNull(translator, nameof(translator));
            this.translator = translator;

            // The initializer reads every property below at this point, so Translate runs once per
            // entry here and never in GetDescription. Adding a key that is already present would
            // throw ArgumentException when the provider is built.
            descriptionMapping = new Dictionary<string, string>()
            {
                { "NPM", NpmDescription },
                { "SAM", SamDescription },
                { "PM", PatchManagerDescription },
                { "IPAM", IpamDescription },
                { "ORIONLOGMANAGER", LaDescription },
                { "NTA", NtaDescription },
                { "NAM", NamDescription },
                { "NCM", NcmDescription },
                { "SCM", ScmDescription },
                { "SRM", SrmDescription },
                { "UDT", UdtDescription },
                { "VMAN", VmanDescription },
                { "VNQM", VnqmDescription },
                { "WPM", WpmDescription },
                { "TOOLSETWEB", ToolsetDescription },
            };
        }

        /// <summary>
        /// Returns the stored translation for an exact key match, or string.Empty for an unknown id
        /// such as "XYZ"; a null productId makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public string GetDescription(string productId)
        {
            // On a miss TryGetValue sets description to null, which is why the return line needs
            // the null fallback.
            descriptionMapping.TryGetValue(productId, out var description);
            return description ?? string.Empty;
        }

        /// <summary>
        /// These properties are read only by the constructor's initializer; each passes its English
        /// text to translator.Translate and returns the result.
        /// </summary>
        string NpmDescription => translator.Translate("Powerful and affordable network monitoring software helps enable you to quickly detect, diagnose, and resolve network performance problems and outages");
        string SamDescription => translator.Translate("Monitor your applications, systems, and their supporting infrastructure, whether running on-premises, in the cloud, or in a hybrid environment");
        string PatchManagerDescription => translator.Translate("Integration with ValteMex Patch Manager to deploy and manage 3rd-party patches as well as Microsoft patches");
        string IpamDescription => translator.Translate("Simplify DHCP, DNS, and IP address provisioning and management");
        string LaDescription => translator.Translate("Easily investigate log data to help identify the root cause of IT issues faster");
        string NtaDescription => translator.Translate("Real-Time network utilization and bandwidth monitoring to help identify and analyze suspicious traffic and traffic volume by source");
        string NamDescription => translator.Translate("Cover large or complex environments with comprehensive and complete network performance monitoring and management");
        string NcmDescription => translator.Translate("Perform bulk change and deployment to network devices and monitor for unauthorized configuration changes");
        string ScmDescription => translator.Translate("Detect and report on authorized and unauthorized changes to server and application configurations");
        string SrmDescription => translator.Translate("Comprehensive multi-vendor storage performance and capacity monitoring");
        string UdtDescription => translator.Translate("Automated Network device tracking software that can locate users and devices on your network");
        string VmanDescription => translator.Translate("Find, fix, and optimize virtual machine performance and capacity issues");
        string VnqmDescription => translator.Translate("Deep critical call QoS metrics and WAN performance insights for VoIP systems");
        string WpmDescription => translator.Translate("Find and fix internal and external site and performance issues for web-based applications");
        /// <summary>
        /// Stored under the "TOOLSETWEB" key in the mapping, so callers must use that id to get
        /// this text.
        /// </summary>
        string ToolsetDescription => translator.Translate("Monitor and troubleshoot your network with 60 must-have network management tools");
    }
}
