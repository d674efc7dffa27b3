using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.Licensing
{
    public static class KnownProducts
    {
        /// <summary>
        /// List of bundle products included in Orion-ACM-Bundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> ACMBundleProducts = new HashSet<string> { "SAM", "WPM" };

        /// <summary>
        /// List of bundle products included in Orion-NAM-Bundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> NAMBundleProducts = new HashSet<string> { "NPM", "Orion NetFlow Traffic Analyzer", "UDT", "VNQM", "NCM", "IPAM", "HA" };

        /// <summary>
        /// List of bundle products included in Orion-NOM-Bundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> NOMBundleProducts = new HashSet<string> { "NPM", "Orion NetFlow Traffic Analyzer", "UDT", "VNQM" };

        /// <summary>
        /// List of bundle products included in HCO-EBundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> HCO_EBundleProducts = new HashSet<string> { "NPM", "VNQM", "UDT", "IPAM", "LM", "SAM", "Web Toolset" };

        /// <summary>
        /// List of bundle products included in HCO-EEBundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> HCO_EEBundleProducts = new HashSet<string> { "NPM", "VNQM", "UDT", "IPAM", "LM", "SAM", "Web Toolset", "HA" };

        /// <summary>
        /// List of bundle products included in HCO-ABundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> HCO_ABundleProducts = new HashSet<string> { "NPM", "VNQM", "UDT", "IPAM", "LM", "SAM", "Web Toolset", "Orion NetFlow Traffic Analyzer", "NCM", "SCM", "VM" };

        /// <summary>
        /// List of bundle products included in HCO-AEBundle
        /// </summary>
        public static readonly IReadOnlyCollection<string> HCO_AEBundleProducts = new HashSet<string> { "NPM", "VNQM", "UDT", "IPAM", "LM", "SAM", "Web Toolset", "Orion NetFlow Traffic Analyzer", "NCM", "SCM", "VM", "HA" };

        // list of HCO products names use in HCO Bundles 

        /// <summary>
        /// Dictionary of product keys to HCO product display names
        /// </summary>
        public static readonly Dictionary<string, string> HCOProductsNames = new Dictionary<string, string>
        {
            [NPM] = "HCO NPM",
            [NCM]= "HCO NCM",
            [NTA]= "HCO NTA",
            [IPAM]= "HCO IPAM",
            [UDT]= "HCO UDT",
            [VNQM]= "HCO VNQM",
            [SAM]= "HCO SAM",
            [VMAN]= "HCO VMAN",
            [SRM]= "HCO SRM",
            [WPM]= "HCO WPM",
            [SCM]= "HCO SCM",
            [LM]= "HCO LA"
        };

        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public const string ACM = "ACM";
        
        public const string Observability = "Observability";
        public const string NAM = "NAM";
        public const string NOM = "NOM";

        public const string Core = "Core";
        public const string AIIM = "AIIM";
        public const string HA = "HA";
        public const string IPAM = "IPAM";
        public const string LM = "LM";
        public const string NCM = "NCM";
        public const string NPM = "NPM";
        /// <summary>
        /// Full product name as licenses report it; NTA_Short is the short code, and the two are
        /// separate strings.
        /// </summary>
        public const string NTA = "Orion NetFlow Traffic Analyzer";
        public const string NTA_Short = "NTA";
        public const string SAM = "SAM";
        public const string SCM = "SCM";
        /// <summary>
        /// The value differs from the constant name; comparisons use "STM".
        /// </summary>
        public const string SRM = "STM";
        public const string UDT = "UDT";
        /// <summary>
        /// Matches the "VM" entries in the HCO bundle sets.
        /// </summary>
        public const string VMAN = "VM";
        public const string VNQM = "VNQM";
        public const string WPM = "WPM";


        // new HCO Bundles
        public const string HCO = "HCO";

        // new ValteMex Observability - Enterprise Observability Core
        public const string EOC = "EOC";

        /// <summary>
        /// Matches the "Web Toolset" entries in the HCO bundle sets.
        /// </summary>
        public const string TOOLSETWEB = "Web Toolset";
    }
}
