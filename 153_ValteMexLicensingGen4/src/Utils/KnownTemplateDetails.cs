/*
 * Static reference data about licensed products. Each product name maps to a display name and to
 * the templates known for each license version; some products also map to a product family, which
 * maps to a generic ID. Callers start from a product name and may chain tables, for example
 * product name to family to generic ID. Every table compares keys with OrdinalIgnoreCase, so the
 * casing of a stored name does not matter. All tables are built once, when the class is first
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class KnownTemplateDetails
    {
        /// <summary>
        /// Several product names share one display name: BU1 and BU2 both show as "Backup
        /// Profiler", and all nine DPA* names show as "Database Performance Analyzer". Some pairs
        /// do not follow the name, such as APM to "Server &amp; Application Monitor", SEUM to "Web
        /// Performance Monitor" and DMR to the database mapper name. QoE and SCM are present with a
        /// null value, so TryGetValue returns true yet hands back null. A duplicate key, even one
        /// differing only in case, would make Dictionary throw during type initialization.
        /// </summary>
        public static IReadOnlyDictionary<string, string> ProductNameToProductDisplayName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {ProductNames.Ac, ProductDisplayNames.Ac},
            {ProductNames.Apm, ProductDisplayNames.Sam},
            {ProductNames.Bu1, ProductDisplayNames.Bu},
            {ProductNames.Bu2, ProductDisplayNames.Bu},
            {ProductNames.Core, ProductDisplayNames.Core},
            {ProductNames.Dmg, ProductDisplayNames.Dmg},
            {ProductNames.Dmrc, ProductDisplayNames.Dmrc},
            {ProductNames.Dmrcc, ProductDisplayNames.Dmrc},
            {ProductNames.Dntu, ProductDisplayNames.Drs},
            {ProductNames.Dpacat1, ProductDisplayNames.Dpa},
            {ProductNames.Dpacat2, ProductDisplayNames.Dpa},
            {ProductNames.Dpadb2, ProductDisplayNames.Dpa},
            {ProductNames.Dpaorc, ProductDisplayNames.Dpa},
            {ProductNames.Dpasqs, ProductDisplayNames.Dpa},
            {ProductNames.Dpasyb, ProductDisplayNames.Dpa},
            {ProductNames.Dpavm, ProductDisplayNames.Dpa},
            {ProductNames.Dpavmc, ProductDisplayNames.Dpa},
            {ProductNames.Dpavmi, ProductDisplayNames.Dpa},
            {ProductNames.Drs, ProductDisplayNames.Drs},
            {ProductNames.Drsc, ProductDisplayNames.Drs},
            {ProductNames.Eoc, ProductDisplayNames.Eoc},
            {ProductNames.Eoco, ProductDisplayNames.Eoc},
            {ProductNames.Fsm, ProductDisplayNames.Fsm},
            {ProductNames.Ha, ProductDisplayNames.Ha},
            {ProductNames.Ipsla, ProductDisplayNames.Ipsla},
            {ProductNames.Ipam, ProductDisplayNames.Ipam},
            {ProductNames.Ipmonitor, ProductDisplayNames.Ipmonitor},
            {ProductNames.KiwiCatTools, ProductDisplayNames.KiwiCatTools},
            {ProductNames.PelvaRen, ProductDisplayNames.PelvaRen},
            {ProductNames.Lem, ProductDisplayNames.Lem},
            {ProductNames.MobileAdmin, ProductDisplayNames.MobileAdmin},
            {ProductNames.Ncm, ProductDisplayNames.Ncm},
            {ProductNames.Npm, ProductDisplayNames.Npm},
            {ProductNames.OrionFailoverEngine, ProductDisplayNames.Ha},
            {ProductNames.Netflow, ProductDisplayNames.Netflow},
            {ProductNames.PatchManager, ProductDisplayNames.PatchManager},
            {ProductNames.Pl, ProductDisplayNames.Pl},
            {ProductNames.Pm, ProductDisplayNames.PatchManager},
            {ProductNames.Qoe, null},
            {ProductNames.Sam, ProductDisplayNames.Sam},
            {ProductNames.Scm, null},
            {ProductNames.Seum, ProductDisplayNames.Wpm},
            {ProductNames.Stm, ProductDisplayNames.Stm},
            {ProductNames.Stmfc, ProductDisplayNames.Stm},
            {ProductNames.SwitchPortMapper, ProductDisplayNames.SwitchPortMapper},
            {ProductNames.Toolset, ProductDisplayNames.Toolset},
            {ProductNames.Udt, ProductDisplayNames.Udt},
            {ProductNames.Vm, ProductDisplayNames.Vm},
            {ProductNames.Vnqm, ProductDisplayNames.Vnqm},
            {ProductNames.Vrm, ProductDisplayNames.Vrm},
            {ProductNames.WebToolset, ProductDisplayNames.Toolset},
            {ProductNames.Whd, ProductDisplayNames.Whd},
            {ProductNames.Wpm, ProductDisplayNames.Wpm},
            {ProductNames.Dmr, ProductDisplayNames.Sdm},
            {ProductNames.SqlSentry, ProductDisplayNames.SqlSentry},
            {ProductNames.TaskFactory, ProductDisplayNames.TaskFactory}
        };

        /// <summary>
        /// Human-readable names returned by ProductNameToProductDisplayName; one display name may
        /// serve several product names.
        /// </summary>
        internal static class ProductDisplayNames
        {
            internal const string Ac = "Alert Central";
            internal const string Core = "Orion Scalability Engine";
            internal const string Sam = "Server & Application Monitor";
            internal const string Bu = "Backup Profiler";
            internal const string Dmg = "TelneLor Mobile Gateway";
            internal const string Dmrc = "TelneLor Mini Remote Control";
            internal const string Drs = "TelneLor Remote Support";
            internal const string Dpa = "Database Performance Analyzer";
            internal const string Eoc = "Enterprise Operations Console";
            internal const string Fsm = "Firewall Security Manager";
            internal const string Ha = "Orion High Availability";
            internal const string Ipsla = "IP SLA Manager";
            internal const string Ipam = "IP Address Manager";
            internal const string Ipmonitor = "ipMonitor";
            internal const string KiwiCatTools = "Kiwi CatTools";
            internal const string PelvaRen = "PelvaRen Server";
            internal const string Lem = "Log Event Monitor";
            internal const string MobileAdmin = "Mobile Admin";
            internal const string Ncm = "Network Configuration Manager";
            internal const string Npm = "Network Performance Monitor";
            internal const string Ntm = "Network Topology Mapper";
            internal const string Netflow = "Netflow Traffic Analyzer";
            internal const string Pl = "Storage Profiler";
            internal const string PatchManager = "Patch Manager";
            internal const string Wpm = "Web Performance Monitor";
            internal const string Stm = "Storage Manager";
            internal const string SwitchPortMapper = "Switch Port Mapper";
            internal const string Udt = "User Device Tracker";
            internal const string Vm = "Virtualization Manager";
            internal const string Toolset = "Toolset";
            internal const string Vnqm = "VoIP and Network Quality Manager";
            internal const string Vrm = "Virtual Resource Manager";
            internal const string Whd = "Web Help Desk";
            internal const string Sdm = "ValteMex Database Mapper Software";
            internal const string SqlSentry = "ValteMex SQL Sentry";
            internal const string TaskFactory = "ValteMex Task Factory";
        }

        /// <summary>
        /// Family names used as values in ProductNameToProductFamily and as keys in
        /// ProductFamilyToGenericId; both tables must use the same string for the chain to resolve.
        /// </summary>
        public static class ProductFamilyNames
        {
            internal const string Orion = "Orion";
        }

        /// <summary>
        /// Product name strings that key every table here. Not all are short codes: some are
        /// phrases with spaces, such as "IP SLA Manager", "Mobile Admin" and "Orion NetFlow Traffic
        /// Analyzer", and "ipmonitor" is lower-case. Case never matters for lookups, but spaces
        /// must match exactly.
        /// </summary>
        internal static class ProductNames
        {
            internal const string Ac = "AC";
            internal const string Apm = "APM";
            internal const string Bu1 = "BU1";
            internal const string Bu2 = "BU2";
            internal const string Core = "Core";
            internal const string Dmg = "DMG";
            internal const string Dmrc = "DMRC";
            internal const string Dmrcc = "DMRCC";
            internal const string Dntu = "DNTU";
            internal const string Dpacat1 = "DPACAT1";
            internal const string Dpacat2 = "DPACAT2";
            internal const string Dpadb2 = "DPADB2";
            internal const string Dpaorc = "DPAORC";
            internal const string Dpasqs = "DPASQS";
            internal const string Dpasyb = "DPASYB";
            internal const string Dpavm = "DPAVM";
            internal const string Dpavmc = "DPAVMC";
            internal const string Dpavmi = "DPAVMI";
            internal const string Drs = "DRS";
            internal const string Drsc = "DRSC";
            internal const string Eoc = "EOC";
            internal const string Eoco = "EOCO";
            internal const string Ha = "HA";
            /// <summary>
            /// The key text is identical to the display name text for this product.
            /// </summary>
            internal const string Ipsla = "IP SLA Manager";
            internal const string Ipam = "IPAM";
            internal const string Ipmonitor = "ipmonitor";
            internal const string Fsm = "FSM";
            internal const string KiwiCatTools = "KiwiCatTools";
            internal const string PelvaRen = "PelvaRen";
            internal const string Lem = "LEM";
            internal const string MobileAdmin = "Mobile Admin";
            internal const string Ncm = "NCM";
            internal const string Npm = "NPM";
            /// <summary>
            /// A separate key from HA that shares HA's display name and, like HA, belongs to the
            /// Orion family.
            /// </summary>
            internal const string OrionFailoverEngine = "Orion Failover Engine";
            internal const string Netflow = "Orion NetFlow Traffic Analyzer";
            internal const string PatchManager = "Patch Manager";
            /// <summary>
            /// PM and "Patch Manager" are separate keys with separate templates (277 and 305/505)
            /// that both resolve to the "Patch Manager" display name.
            /// </summary>
            internal const string Pm = "PM";
            internal const string Pl = "PL";
            /// <summary>
            /// QoE and SCM have template entries (791 and 1047) but null display names and no
            /// family.
            /// </summary>
            internal const string Qoe = "QoE";
            internal const string Sam = "SAM";
            internal const string Scm = "SCM";
            internal const string Seum = "SEUM";
            internal const string Stm = "STM";
            internal const string Stmfc = "STMFC";
            internal const string SwitchPortMapper = "Switch Port Mapper";
            internal const string Toolset = "Toolset";
            internal const string Udt = "UDT";
            internal const string Vm = "VM";
            internal const string Vnqm = "VNQM";
            internal const string Vrm = "VRM";
            /// <summary>
            /// Web Toolset has its own template (version 11, template 713) but shares Toolset's
            /// display name; unlike Toolset it belongs to the Orion family.
            /// </summary>
            internal const string WebToolset = "Web Toolset";
            internal const string Whd = "WHD";
            internal const string Wpm = "WPM";
            internal const string Dmr = "DMR";
            /// <summary>
            /// The values are short codes that differ from the constant names; SQLS and TF have
            /// display names but no template entries.
            /// </summary>
            internal const string SqlSentry = "SQLS";
            internal const string TaskFactory = "TF";
        }

        /// <summary>
        /// Immutable record of one known template: a product name, the license version it applies
        /// to and its template id, all set only by the constructor.
        /// </summary>
        internal class KnownLicenseTemplateId
        {
            public string ProductName { get; }
            public int LicenseVersion { get; }
            public int TemplateId { get; }

            public KnownLicenseTemplateId(string productName, int licenseVersion, int templateId)
            {
                this.ProductName = productName;
                this.LicenseVersion = licenseVersion;
                this.TemplateId = templateId;
            }
        }

        /// <summary>
        /// Groups the known templates by product name, ignoring case. A product can have several
        /// entries, one per license version: "udt" yields versions 3, 1 and 2 with templates 444,
        /// 108 and 276, in that list order, so a caller that wants the newest must compare
        /// LicenseVersion rather than take the first. A name with no entries, such as FSM, PL, DMR,
        /// SQLS or TF, gives an empty sequence rather than an exception. A lookup accepts repeated
        /// keys, so another version is just another list entry.
        /// </summary>
        internal static ILookup<string, KnownLicenseTemplateId> ProductNameToDetails { get; } = new List<KnownLicenseTemplateId>
            {
                new KnownLicenseTemplateId(ProductNames.Core, 2010, 66),
                new KnownLicenseTemplateId(ProductNames.Ac, 1, 450),
                new KnownLicenseTemplateId(ProductNames.Apm, 3, 19),
                new KnownLicenseTemplateId(ProductNames.Apm, 4, 73),
                new KnownLicenseTemplateId(ProductNames.Bu1, 5, 160),
                new KnownLicenseTemplateId(ProductNames.Bu2, 5, 165),
                new KnownLicenseTemplateId(ProductNames.Dmg, 1, 540),
                new KnownLicenseTemplateId(ProductNames.Dmrc, 11, 708),
                new KnownLicenseTemplateId(ProductNames.Dmrc, 9, 396),
                new KnownLicenseTemplateId(ProductNames.Dmrc, 8, 302),
                new KnownLicenseTemplateId(ProductNames.Dmrcc, 11, 719),
                new KnownLicenseTemplateId(ProductNames.Dntu, 8, 301),
                new KnownLicenseTemplateId(ProductNames.Dpacat1, 9, 884),
                new KnownLicenseTemplateId(ProductNames.Dpacat2, 9, 883),
                new KnownLicenseTemplateId(ProductNames.Dpadb2, 9, 775),
                new KnownLicenseTemplateId(ProductNames.Dpaorc, 9, 773),
                new KnownLicenseTemplateId(ProductNames.Dpasqs, 9, 774),
                new KnownLicenseTemplateId(ProductNames.Dpasyb, 9, 776),
                new KnownLicenseTemplateId(ProductNames.Dpavm, 9, 885),
                new KnownLicenseTemplateId(ProductNames.Dpavmc, 9, 777),
                new KnownLicenseTemplateId(ProductNames.Dpavmi, 9, 778),
                new KnownLicenseTemplateId(ProductNames.Drs, 11, 705),
                new KnownLicenseTemplateId(ProductNames.Drs, 9, 388),
                new KnownLicenseTemplateId(ProductNames.Drsc, 11, 717),
                new KnownLicenseTemplateId(ProductNames.Eoc, 1, 9),
                new KnownLicenseTemplateId(ProductNames.Eoco, 1, 996),
                new KnownLicenseTemplateId(ProductNames.Ha, 1, 1046),
                new KnownLicenseTemplateId(ProductNames.Ipsla, 3, 32),
                new KnownLicenseTemplateId(ProductNames.Ipam, 1, 14),
                new KnownLicenseTemplateId(ProductNames.Ipam, 2, 98),
                new KnownLicenseTemplateId(ProductNames.Ipam, 3, 647),
                new KnownLicenseTemplateId(ProductNames.Ipam, 4, 525),
                new KnownLicenseTemplateId(ProductNames.Ipmonitor, 10, 17),
                new KnownLicenseTemplateId(ProductNames.KiwiCatTools, 3, 483),
                new KnownLicenseTemplateId(ProductNames.PelvaRen, 9, 415),
                new KnownLicenseTemplateId(ProductNames.Lem, 5, 239),
                new KnownLicenseTemplateId(ProductNames.MobileAdmin, 8, 422),
                new KnownLicenseTemplateId(ProductNames.MobileAdmin, 7, 378),
                new KnownLicenseTemplateId(ProductNames.Ncm, 7, 524),
                new KnownLicenseTemplateId(ProductNames.Ncm, 6, 29),
                new KnownLicenseTemplateId(ProductNames.Npm, 10, 62),
                new KnownLicenseTemplateId(ProductNames.OrionFailoverEngine, 1, 55),
                new KnownLicenseTemplateId(ProductNames.Netflow, 3, 34),
                new KnownLicenseTemplateId(ProductNames.PatchManager, 1, 305),
                new KnownLicenseTemplateId(ProductNames.PatchManager, 2, 505),
                new KnownLicenseTemplateId(ProductNames.Pm, 1, 277),
                new KnownLicenseTemplateId(ProductNames.Qoe, 1, 791),
                new KnownLicenseTemplateId(ProductNames.Sam, 5, 253),
                new KnownLicenseTemplateId(ProductNames.Scm, 1, 1047),
                new KnownLicenseTemplateId(ProductNames.Seum, 1, 157),
                new KnownLicenseTemplateId(ProductNames.Stm, 5, 87),
                new KnownLicenseTemplateId(ProductNames.Stm, 6, 659),
                new KnownLicenseTemplateId(ProductNames.Stm, 7, 871),
                new KnownLicenseTemplateId(ProductNames.Stmfc, 5, 109),
                new KnownLicenseTemplateId(ProductNames.SwitchPortMapper, 1, 106),
                new KnownLicenseTemplateId(ProductNames.Toolset, 10, 2),
                new KnownLicenseTemplateId(ProductNames.Toolset, 11, 703),
                new KnownLicenseTemplateId(ProductNames.Udt, 3, 444),
                new KnownLicenseTemplateId(ProductNames.Udt, 1, 108),
                new KnownLicenseTemplateId(ProductNames.Udt, 2, 276),
                new KnownLicenseTemplateId(ProductNames.Vm, 4, 130),
                new KnownLicenseTemplateId(ProductNames.Vm, 5, 346),
                new KnownLicenseTemplateId(ProductNames.Vm, 6, 854),
                new KnownLicenseTemplateId(ProductNames.Vnqm, 4, 353),
                new KnownLicenseTemplateId(ProductNames.Vrm, 1, 124),
                new KnownLicenseTemplateId(ProductNames.WebToolset, 11, 713),
                new KnownLicenseTemplateId(ProductNames.Whd, 1, 724),
                new KnownLicenseTemplateId(ProductNames.Whd, 11, 418),
                new KnownLicenseTemplateId(ProductNames.Wpm, 2, 397)
            }.ToLookup(x => x.ProductName, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only the names listed here have a family, and all of them map to "Orion"; any other
        /// name, for example DPAVM or WHD, has no entry, so TryGetValue returns false and the chain
        /// stops there. APM and SAM, and HA and "Orion Failover Engine", are all listed, so either
        /// name of each pair resolves.
        /// </summary>
        public static IReadOnlyDictionary<string, string> ProductNameToProductFamily = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {ProductNames.Core, ProductFamilyNames.Orion},
            
            {ProductNames.Apm, ProductFamilyNames.Orion},
            {ProductNames.Sam, ProductFamilyNames.Orion},
            {ProductNames.Ha, ProductFamilyNames.Orion},
            {ProductNames.OrionFailoverEngine, ProductFamilyNames.Orion},
            {ProductNames.Ipsla, ProductFamilyNames.Orion},
            {ProductNames.Ipam, ProductFamilyNames.Orion},
            {ProductNames.Ncm, ProductFamilyNames.Orion},
            {ProductNames.Npm, ProductFamilyNames.Orion},
            {ProductNames.Netflow, ProductFamilyNames.Orion},
            {ProductNames.Seum, ProductFamilyNames.Orion},
            {ProductNames.Wpm, ProductFamilyNames.Orion},
            {ProductNames.Udt, ProductFamilyNames.Orion},
            {ProductNames.WebToolset, ProductFamilyNames.Orion},
            {ProductNames.Vnqm, ProductFamilyNames.Orion},
            {ProductNames.Vrm, ProductFamilyNames.Orion},
            {ProductNames.Vm, ProductFamilyNames.Orion},
            {ProductNames.Stm, ProductFamilyNames.Orion}
        };

        /// <summary>
        /// Second step of the chain, from family name to one integer ID. Worked through: "npm" maps
        /// to "Orion" in ProductNameToProductFamily, and then to 0xFFFE (65534) here; Orion is the
        /// only family, so this table holds one entry.
        /// </summary>
        public static IReadOnlyDictionary<string, int> ProductFamilyToGenericId { get; } = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            {ProductFamilyNames.Orion, 0xFFFE}
        };
    }
}
