/*
 * Derives display details for network nodes from their SNMP sysObjectID and system description:
 * vendor names, vendor icon file names, OS and device type strings, Windows machine type labels
 * and a node category. Vendor and category lookups walk the OID from its longest to its shortest
 * dotted prefix, asking the discovery DAL at each level. Results are stored in static dictionaries
 * keyed by the input OID, so repeat calls skip the database. Server detection runs a dynamic
 * expression against case-insensitive string wrappers and takes precedence over any OID-based
 * category. The expression is read once from the assembly override setting, or a built-in default
 * is used.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Configuration;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Dynamic;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.i18n.Registrar;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    public static class NodeDetailHelper
    {
        private static Log log = new Log();
        /// <summary>
        /// Backing field for DiscoveryDAL; stays null until the getter first runs or the internal
        /// setter assigns it.
        /// </summary>
        private static IDiscoveryDatabaseDAL discoveryDAL = null;
        private static object dalLock = new object();
        /// <summary>
        /// Maps the OID exactly as passed to GetSWDiscoveryVendor to its resolved vendor text. The
        /// unknown-vendor text is cached too, so OIDs with no match are not queried again. Guarded
        /// by locking the dictionary itself.
        /// </summary>
        private static Dictionary<string, string> vendorCache = new Dictionary<string, string>();
        /// <summary>
        /// Maps the OID as passed to GetVendorIconByOID to its icon file name, including
        /// "Unknown.gif" results; guarded by locking the dictionary itself.
        /// </summary>
        private static Dictionary<string, string> vendorIconCache = new Dictionary<string, string>();
        /// <summary>
        /// Maps a sysObjectId to the category found by GetNodeCategoryFromSWDiscovery; guarded by
        /// the collection's SyncRoot. Entries are never removed, and replacing DiscoveryDAL does
        /// not clear them.
        /// </summary>
        private static Dictionary<string, NodeCategory> nodeCategoryCache = new Dictionary<string, NodeCategory>();

        /// <summary>
        /// The SNMP private-enterprises arc; the number right after it is the enterprise number
        /// that GetVendorIconByOID and GetVendorName cut the OID down to.
        /// </summary>
        public const string NodeOID_sysObjectIDPrefix = @"1.3.6.1.4.1.";
        public const string LinuxVendorIcon = "Linux.png";
        public const string AixVendorIcon = "2.gif";

        /// <summary>
        /// Builds a resource key from the prefix and the trimmed value, then searches the
        /// "Core.Strings.3" set for localized text.
        /// </summary>
        private static string ResourceLookup(string prefix, string value)
        {
            var rm = ResourceManagerRegistrar.Instance;
            var key = rm.CleanResxKey(prefix, value.Trim());
            var result = rm.SearchAll(key, new[] { "Core.Strings.3" });
            if (!string.IsNullOrEmpty(result)) return result;

            // Falls back to the untrimmed input, so a value with no resource entry is shown as-is
            // rather than as an empty string.
            return value;
        }

        /// <summary>
        /// Returns an empty string for a null category; otherwise it localizes the enum member's
        /// name under the "NodeCategory" prefix.
        /// </summary>
        public static string GetNodeCategoryDisplayText(NodeCategory? nodeCategory)
        {
            if (!nodeCategory.HasValue)
                return string.Empty;

            return ResourceLookup("NodeCategory", nodeCategory.Value.ToString());
        }

        public static string UnknownVendorText
        {
            get { return Resources.DISCOVERYPLUGIN_TMR001_Unknown_Vendor; }
        }

        public static string UnknownMachineTypeText
        {
            get { return Resources.DISCOVERYPLUGIN_TMR002_Unknown_MachineType; }
        }

        /// <summary>
        /// Created lazily on first read and shared by every static lookup in this class. Assigning
        /// a new instance does not flush vendorCache or nodeCategoryCache, so earlier answers keep
        /// being served.
        /// </summary>
        public static IDiscoveryDatabaseDAL DiscoveryDAL
        {
            get
            {
                if (discoveryDAL == null)
                {
                    lock (dalLock)
                    {
                        // Second null check inside the lock, so two threads racing past the first
                        // check still create only one DAL.
                        if (discoveryDAL == null)
                        {
                            discoveryDAL = new DiscoveryDatabaseDAL();
                        }
                    }
                }
                return discoveryDAL;
            }
            internal set
            {
                discoveryDAL = value;
            }
        }

        /// <summary>
        /// Caches vendor name to enterprise ID for GetVendorIconByName. It is a concurrent
        /// dictionary, so two threads may both query the database for the same name, and the later
        /// write wins.
        /// </summary>
        private static ConcurrentDictionary<string, int> DiscoveryVendors = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Extract IOS Version from provided SysObjectID and Description value.
        /// </summary>
        /// <param name="sysObjectID">Object Specifier of a given machine.</param>
        /// <param name="description">Description of machine OS.</param>        
        public static string GetIOSVersion(string sysObjectID, string description)
        {
            string version = String.Empty;
            if (String.IsNullOrEmpty(sysObjectID))
            {
                return version;
            }
            if (String.IsNullOrEmpty(description))
            {
                return version;
            }
            // An OID containing the ESX sysObjectID skips all parsing and yields an empty version.
            if (!sysObjectID.Contains("1.3.6.1.4.1.6876.60.1"))//For VMWare Values
            {
                // The +9 skips the 9 characters of " Version " (leading space, word, trailing
                // space), so the version text starts right after them. The bounds check keeps
                // Substring from going past the end.
                int index = description.IndexOf(" Version");
                if (index != -1 && index + 9 <= description.Length)
                {
                    // Takes everything after " Version " and cuts it at the first line break. For
                    // "Software (IMG-X), Version 1.2(3)," followed by a line break and more text,
                    // the result is "1.2(3)," and then "1.2(3)" once trailing commas and spaces
                    // are trimmed.
                    version = description.Substring(index + 9);
                    int subIndex = version.IndexOf(Environment.NewLine);
                    if (subIndex != -1)
                    {
                        version = version.Substring(0, subIndex);
                    }
                    version = version.TrimEnd(new[] { ',', ' ' });
                }
                // A description starting with "CMTS_V" overrides any version found above. For
                // "CMTS_V1.2, rest" the comma is at index 9, so Substring(6, 3) gives "1.2". With
                // no comma, the earlier result is kept.
                if (description.StartsWith("CMTS_V")) //For Cisco cable platforms
                {
                    int commaIndex = description.IndexOf(',');
                    if (commaIndex != -1)
                    {
                        version = description.Substring(6, commaIndex - 6).Trim();
                    }
                }
            }
            return version;
        }

        /// <summary>
        /// Extract IOS Image from provided SysObjectID and Description value.
        /// </summary>
        /// <param name="sysObjectID">Object Specifier of a given machine.</param>
        /// <param name="description">Description of machine OS.</param>
        public static string GetIOSImage(string sysObjectID, string description)
        {
            string image = String.Empty;
            if (String.IsNullOrEmpty(sysObjectID))
            {
                return image;
            }
            if (String.IsNullOrEmpty(description))
            {
                return image;
            }
            // As in GetIOSVersion, descriptions for the ESX OID are not parsed and give an empty
            // image.
            if (!sysObjectID.Contains("1.3.6.1.4.1.6876.60.1")) //For VMWare Values
            {
                int index = description.IndexOf(" Version");
                if (index != -1)
                {
                    // Only the text before " Version" is searched, and the last parenthesized part
                    // there is taken. "Software (IMG-X), Version 1.2" yields "IMG-X". A ')' before
                    // the last '(' leaves the image empty.
                    string tempDescription = description.Substring(0, index);
                    int indexOfOpeningParen = tempDescription.LastIndexOf("(");
                    int indexOfClosingParen = tempDescription.LastIndexOf(")");
                    if (indexOfOpeningParen != -1 && indexOfClosingParen != -1
                        && indexOfOpeningParen < indexOfClosingParen)
                    {
                        image = tempDescription.Substring(indexOfOpeningParen + 1,
                            indexOfClosingParen - indexOfOpeningParen - 1);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Builds an icon name from the enterprise number. "1.3.6.1.4.1.12345.1.2" becomes
        /// "12345.gif". OIDs outside the enterprise arc, or with nothing after it, give
        /// "Unknown.gif". Null or empty input returns at once and is not cached.
        /// </summary>
        public static string GetVendorIconByOID(string oid)
        {
            string ret = "Unknown.gif";
            if (string.IsNullOrEmpty(oid))
            {
                return ret;
            }
            lock (vendorIconCache)
            {
                string oidIn = oid;
                // The cache is checked with the OID as given. The trailing dot added below is only
                // for parsing, so "x.1" and "x.1." are cached as separate entries.
                bool found = vendorIconCache.TryGetValue(oid, out ret);
                if (!found)
                {
                    ret = "Unknown.gif";
                    if (oid.StartsWith(NodeOID_sysObjectIDPrefix))
                    {
                        // A trailing dot guarantees IndexOf finds a terminator even when the
                        // enterprise number is the last component, as in "1.3.6.1.4.1.12345".
                        if (!oid.EndsWith("."))
                        {
                            oid = oid + ".";
                        }
                        string subOid = oid.Substring(NodeOID_sysObjectIDPrefix.Length);
                        int ixPoint = subOid.IndexOf('.');
                        if (ixPoint > 0)
                        {
                            ret = subOid.Substring(0, ixPoint) + ".gif";
                        }
                    }

                    vendorIconCache[oidIn] = ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Blank names give "Unknown.gif"; otherwise the icon is "&lt;enterpriseId&gt;.gif", with
        /// the ID fetched once per name from the database and then served from DiscoveryVendors.
        /// </summary>
        public static string GetVendorIconByName(string vendorName)
        {
            if (String.IsNullOrWhiteSpace(vendorName))
            {
                return "Unknown.gif";
            }

            int enterPriseId;
            if (!DiscoveryVendors.TryGetValue(vendorName, out enterPriseId))
            {
                var getEnterpriseID = DiscoveryDatabaseDAL.GetEnterpriseID(vendorName);
                DiscoveryVendors[vendorName] = getEnterpriseID;
                enterPriseId = getEnterpriseID;
            }

            return $"{enterPriseId}.gif";
        }

        /// <summary>
        /// The vendor text from GetSWDiscoveryVendor is the base result. Only the ESX OID and OIDs
        /// containing the "1.3.6.1.4.1.311." branch with a description get special handling. For
        /// those, "Windows NT" in the vendor text is replaced with a name picked from the "Version
        /// x.y" text. vendorOID always returns either empty or the first seven dotted components
        /// with a trailing dot.
        /// </summary>
        public static string GetDeviceType(string oid, string systemDescription, out string vendorOID)
        {
            var deviceType = string.Empty;
            vendorOID = string.Empty;
            string[] oidParts;
            if (oid != null)
            {
                deviceType = GetSWDiscoveryVendor(oid);
                oidParts = oid.Split('.');
                // For "1.3.6.1.4.1.12345.1.2" this keeps seven parts, "1.3.6.1.4.1.12345", and the
                // next step appends the dot. Shorter OIDs are kept whole.
                vendorOID = string.Join(".", oidParts, 0, Math.Min(oidParts.Length, 7));
                if (!vendorOID.EndsWith("."))
                {
                    vendorOID += ".";
                }
            }
            else
            {
                // With a null OID, vendorOID is still empty here, so this yields the
                // unknown-vendor text.
                deviceType = GetSWDiscoveryVendor(vendorOID);
            }

            var sysObjectIdString = oid ?? string.Empty;
            if (oid == @"1.3.6.1.4.1.6876.60.1") // ESX Server
                return "VMware ESX Server";

            // The checks run in order and the first match wins, so "Version 5.1" is tested before
            // "Version 5.2" and so on. If no version pattern matches, the unmodified vendor text
            // falls through to the end.
            if (sysObjectIdString.Contains("1.3.6.1.4.1.311.") && !String.IsNullOrEmpty(systemDescription))
            {
                log.DebugFormat("OID: {0}; systemDescription {1};", oid, systemDescription);
                if (systemDescription.Contains("Version 5.1")) //Windows XP
                {
                    return deviceType.Replace("Windows NT", "Windows XP");
                }

                if (systemDescription.Contains("Version 5.2")) //Windows Sever 2003
                {
                    // Containing this longer OID selects the client name over the server name in
                    // this branch and in the 6.x branches below.
                    if (oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1"))
                    {
                        return deviceType.Replace("Windows NT", "Windows XP x64");
                    }

                    return deviceType.Replace("Windows NT", "Windows 2003");
                }

                if (systemDescription.Contains("Windows 2000")) //Windows 2000
                {
                    return deviceType.Replace("Windows NT", "Windows 2000");
                }

                if (systemDescription.Contains("Version 6.0")) //Windows Sever 2008
                {
                    return deviceType.Replace("Windows NT",
                        oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows Vista" : "Windows 2008");
                }

                if (systemDescription.Contains("Version 6.1")) //Windows Sever 2008 R2
                {
                    return deviceType.Replace("Windows NT",
                        oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 7" : "Windows 2008 R2");
                }

                if (systemDescription.Contains("Version 6.2")) //Windows Sever 2012
                {
                    return deviceType.Replace("Windows NT",
                        oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8" : "Windows 2012");
                }

                if (systemDescription.Contains("Version 6.3")) //Windows Sever 2012 R2
                {
                    return deviceType.Replace("Windows NT",
                        oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8.1" : "Windows 2012 R2");
                }

                if (systemDescription.Contains("Version 10.0")) //Windows Client/Sever 2016
                {
                    // The build number picks the exact release. A client with build 22000 or more
                    // is Windows 11. A server below 17623, or with no parsable build, is 2016;
                    // below 20348 it is 2019; otherwise it is 2022. For example, server build
                    // 17763 falls in the 2019 tier.
                    Version osVersion = GetOsVersionFromDescription(systemDescription);
                    var clientBootId = "1.3.6.1.4.1.311.1.1.3.1.1";
                    var win11BuildNumber = 22000;
                    var server2016BuildNumber = 17623;
                    var server2019BuildNumber = 20348;
                    if (oid.Contains(clientBootId))
                    {
                        if (osVersion == null || osVersion.Build < win11BuildNumber)
                        {
                            return deviceType.Replace("Windows NT", "Windows 10");
                        }

                        return deviceType.Replace("Windows NT", "Windows 11");
                    }

                    if (osVersion == null || osVersion.Build < server2016BuildNumber)
                    {
                        return deviceType.Replace("Windows NT", "Windows 2016");
                    }

                    if (osVersion.Build < server2019BuildNumber)
                    {
                        return deviceType.Replace("Windows NT", "Windows 2019");
                    }

                    return deviceType.Replace("Windows NT", "Windows 2022");
                }
            }

            // Only reached when no Windows branch returned; an empty vendor text is replaced with
            // the unknown-vendor text.
            if (string.IsNullOrEmpty(deviceType))
                deviceType = UnknownVendorText;

            return deviceType;
        }

        /// <summary>
        /// Convenience overload that discards the vendor OID prefix.
        /// </summary>
        public static string GetDeviceType(string oid, string description)
        {
            string vendorOID;
            return GetDeviceType(oid, description, out vendorOID);
        }

        /// <summary>
        /// Reduces an enterprise OID to its prefix plus enterprise number before the vendor lookup.
        /// "1.3.6.1.4.1.12345.1.2" is cut at the first dot after the enterprise number, giving
        /// "1.3.6.1.4.1.12345". An OID with no dot after that number is passed on whole.
        /// </summary>
        public static string GetVendorName(string oid)
        {
            if (String.IsNullOrEmpty(oid))
            {
                return UnknownVendorText;
            }
            if (oid.Contains(NodeOID_sysObjectIDPrefix) && oid.Length > NodeOID_sysObjectIDPrefix.Length + 1 &&
                oid.Substring(NodeOID_sysObjectIDPrefix.Length + 1).Contains("."))
            {
                // The search starts one character past the prefix, because the enterprise number
                // is at least one digit long there.
                oid = oid.Substring(0, oid.IndexOf(".", NodeOID_sysObjectIDPrefix.Length + 1));
            }
            return GetSWDiscoveryVendor(oid);
        }

        /// <summary>
        /// Resolves vendor text by asking the DAL for ever shorter dotted prefixes until it finds a
        /// row. The lock is held for the whole walk, so concurrent lookups are serialized,
        /// including their database calls.
        /// </summary>
        public static string GetSWDiscoveryVendor(string oid)
        {
            string ret = UnknownVendorText;
            if (String.IsNullOrEmpty(oid))
            {
                return ret;
            }
            lock (vendorCache)
            {
                string oidIn = oid;
                bool found = vendorCache.TryGetValue(oid, out ret);
                if (!found)
                {
                    ret = UnknownVendorText;
                    if (!oid.EndsWith(".", StringComparison.Ordinal))
                    {
                        oid = oid + ".";
                    }
                    // The walk goes "a.b.c." to "a.b." to "a." and then, after the final trim, to
                    // an empty string, which ends the loop with the unknown text.
                    while (oid.Length > 0)
                    {
                        string vendor = DiscoveryDAL.GetVendor(oid);
                        if (vendor != null)
                        {
                            // A null from the DAL means no entry at this level. An entry literally
                            // named "Unknown", in any case, is mapped to the localized unknown
                            // text and ends the walk.
                            ret = vendor.Equals("Unknown", StringComparison.OrdinalIgnoreCase) ? UnknownVendorText : vendor;
                            break;
                        }
                        if (oid.Length > 1)
                        {
                            // Dropping the trailing dot first makes LastIndexOf find the previous
                            // separator, and the +1 keeps that dot. For "1.2.3." this gives
                            // "1.2.3" and then "1.2.".
                            oid = oid.Substring(0, oid.Length - 1);
                            oid = oid.Substring(0, oid.LastIndexOf(".") + 1);
                        }
                        else
                        {
                            oid = string.Empty;
                        }
                    }
                    // Stored under the caller's original string, not the dotted or shortened one.
                    vendorCache[oidIn] = ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps a major.minor OS version plus the machine type text to a fixed label. Unmatched
        /// sub-cases keep the unknown text, and versions outside the listed ones return machineType
        /// unchanged.
        /// </summary>
        public static string GetWindowsMachineType(string machineType, Version osVersion)
        {
            string ret = UnknownMachineTypeText;

            log.DebugFormat("machineType: {0}; osVersion: {1};", machineType, osVersion.Minor);
            // A null machineType throws inside this try. The exception is logged and the unknown
            // machine type text is returned.
            try
            {
                bool x64 = machineType.IndexOf("X64", 0, StringComparison.OrdinalIgnoreCase) != -1;
                if (osVersion.Major == 5 && osVersion.Minor == 0) //Windows 2000
                {
                    ret = "Windows 2000 Workstation";
                    if (machineType.IndexOf("Server", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        ret = "Windows 2000 Server";
                    }
                }
                else if (osVersion.Major == 5 && osVersion.Minor == 1) //XP
                {
                    ret = "Windows XP Workstation";
                }
                else if (osVersion.Major == 5 && osVersion.Minor == 2) //Windows Server 2003
                {
                    // For 5.2, an XP machine type becomes the x64 label only when it also contains
                    // "X64"; otherwise it keeps the unknown text.
                    if (machineType.IndexOf("XP", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        if (x64)
                        {
                            ret = "Windows XP x64 Workstation";
                        }
                    }
                    else
                    {
                        ret = "Windows 2003 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 0) //Windows Vista / Windows Server 2008
                {

                    if (machineType.IndexOf("Vista", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        ret = "Windows Vista Workstation";
                    }
                    else
                    {
                        ret = "Windows 2008 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 1) //Windows 7 / Windows Server 2008 R2
                {
                    // These are plain substring tests, so any text containing both "Windows" and
                    // "7" anywhere counts as Windows 7. Embedded is only checked when that test
                    // fails.
                    if (machineType.IndexOf("Windows", 0, StringComparison.OrdinalIgnoreCase) != -1 &&
                        machineType.IndexOf("7", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        ret = "Windows 7 Workstation";
                    }
                    else if (machineType.IndexOf("Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        ret = "Windows 7 Embedded";
                    }
                    else
                    {
                        ret = "Windows 2008 R2 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 2) //Windows 8 / Windows Server 2012
                {
                    if (machineType.IndexOf("Windows", 0, StringComparison.OrdinalIgnoreCase) != -1 &&
                        machineType.IndexOf("8", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        
                        if (machineType.IndexOf("Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            ret = "Windows 8 Embedded";
                        }
                        else
                        {
                            ret = "Windows 8 Workstation";
                        }
                    }
                    else
                    {
                        ret = "Windows 2012 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 3) //Windows 8.1 or Windows Server 2012 R2
                {
                    if (machineType.IndexOf("Windows", 0, StringComparison.OrdinalIgnoreCase) != -1 &&
                        machineType.IndexOf("8", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {

                        if (machineType.IndexOf("Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            ret = "Windows 8.1 Embedded";
                        }
                        else
                        {
                            ret = "Windows 8.1 Workstation";
                        }

                    }
                    else
                    {
                        ret = "Windows 2012 R2 Server";
                    }

                }
                else if (osVersion.Major == 10 && osVersion.Minor == 0) //W10 or WinServer2016/2019/2022
                {
                    // Windows 11 needs both "11" in the text and build 22000 or more. Here the IoT
                    // test requires a trailing space ("IoT "), while the Windows 10 test below
                    // does not.
                    if (machineType.IndexOf("11", 0, StringComparison.OrdinalIgnoreCase) != -1 && osVersion.Build >= 22000)
                    {
                        if (machineType.IndexOf("IoT ", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            ret = "Windows 11 IoT";
                        }
                        else
                        {
                            ret = "Windows 11 Workstation";
                        }
                    }
                    else if (machineType.IndexOf("Windows", 0, StringComparison.OrdinalIgnoreCase) != -1 &&
                        machineType.IndexOf("10", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {

                        if (machineType.IndexOf("IoT", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            ret = "Windows 10 IoT";
                        }
                        else
                        {
                            ret = "Windows 10 Workstation";
                        }

                    }
                    else
                    {
                        // The server tiers return directly by build: below 17623 is 2016, below
                        // 20348 is 2019, anything else is 2022. Build 20348 itself therefore gives
                        // "Windows 2022 Server".
                        if (osVersion.Build < 17623)
                            return "Windows 2016 Server";
                        if (osVersion.Build < 20348)
                            return "Windows 2019 Server";
                        return "Windows 2022 Server";
                    }
                }
                else //for future version to come
                {
                    ret = machineType;
                }
            }
            catch (Exception ex)
            {
                // Logs with osVersion.ToString(), which only works because osVersion was already
                // dereferenced before the try.
                log.ErrorFormat("Error Getting MachineType for Windows Version:{0},MachineType:{1} Exception:{2}", osVersion.ToString(), machineType, ex);
            }
            return ret;
        }

        /// <summary>
        /// Wraps one string so dynamic classification expressions can call Equals, StartsWith,
        /// EndsWith and Contains on it. Each one-argument overload compares ordinally and ignores
        /// case. The overloads with true use the current culture with case; false ignores case.
        /// Value must be non-null, which IsServerClassificiation ensures.
        /// </summary>
        [DynamicLinqInvocationAllowed]
        internal class ClassificationContextValue
        {
            public ClassificationContextValue(string v)
            {
                Value = v;
            }

            public string Value { get; set; }

            public bool Equals(string match)
            {
                return Value.Equals(match, StringComparison.OrdinalIgnoreCase);
            }

            public bool Equals(string match, bool caseSensitive)
            {
                return Value.Equals(match, caseSensitive ? StringComparison.CurrentCulture : StringComparison.OrdinalIgnoreCase);
            }

            public bool StartsWith(string match)
            {
                return Value.StartsWith(match, StringComparison.OrdinalIgnoreCase);
            }

            public bool StartsWith(string match, bool caseSensitive)
            {
                return Value.StartsWith(match, caseSensitive ? StringComparison.CurrentCulture : StringComparison.OrdinalIgnoreCase);
            }

            public bool EndsWith(string match)
            {
                return Value.EndsWith(match, StringComparison.OrdinalIgnoreCase);
            }

            public bool EndsWith(string match, bool caseSensitive)
            {
                return Value.EndsWith(match, caseSensitive ? StringComparison.CurrentCulture : StringComparison.OrdinalIgnoreCase);
            }

            public bool Contains(string match)
            {
                return Value.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            public bool Contains(string match, bool caseSensitive)
            {
                return Value.IndexOf(match, caseSensitive ? StringComparison.CurrentCulture : StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// The object a classification expression sees; its three properties are the names the
        /// expression text refers to.
        /// </summary>
        internal class ServerClassificationContext
        {
            public ClassificationContextValue MachineType { get; set; }

            public ClassificationContextValue Description { get; set; }

            public ClassificationContextValue Vendor { get; set; }
        }

        /// <summary>
        /// The lookbehind matches only the digits following "Build" and one whitespace character,
        /// so "(Build 9600)" yields "9600".
        /// </summary>
        private static readonly string BuildNumberRegEx = @"(?<=Build\s)\d+";

        private static object Gate = new object();
        /// <summary>
        /// Built once on first use and reused for the process lifetime, so a later change to the
        /// override setting is not picked up.
        /// </summary>
        private static Func<ServerClassificationContext, bool> ServerClassificationDelegate;

        /// <summary>
        /// Evaluates the server expression against the given strings. Null arguments become empty
        /// strings, so every comparison simply fails instead of throwing.
        /// </summary>
        public static bool IsServerClassificiation(string machineType, string description, string vendor = null)
        {
            if (ServerClassificationDelegate == null)
            {
                lock (Gate)
                {
                    // A non-blank "IsServer.Expression" setting in the assembly override file
                    // takes precedence over the built-in expression.
                    var rawExpression = AssemblyConfigSetting.AssemblyOverrideFile()
                        .GetSetting("IsServer.Expression");

                    if (!string.IsNullOrWhiteSpace(rawExpression))
                    {
                        var parsedDelegate = LambdaHelper
                            .GetLambda<ServerClassificationContext, bool>(rawExpression);

                        if (parsedDelegate != null)
                        {
                            Interlocked.Exchange(ref ServerClassificationDelegate, parsedDelegate);
                        }
                        else
                        {
                            // An unparsable override is logged and then ignored; the built-in
                            // expression below is used instead.
                            log.Warn($@"unable to parse IsServer.Expression: {Environment.NewLine}{rawExpression}");
                        }
                    }

                    if (ServerClassificationDelegate == null)
                    {
                        // Built-in rule: any of these matches, case-insensitive, classifies the
                        // node as a server. "Microsoft Windows Server 2019" matches the first
                        // clause, and a vendor of "linux" matches the last.
                        var defaultDelegate = LambdaHelper.GetLambda<ServerClassificationContext, bool>(@"
(MachineType.Contains(""Windows"") && MachineType.Contains(""Server"")) ||
(MachineType.Contains(""Windows"") && MachineType.Contains(""Domain Controller"")) ||
MachineType.Equals(""IBM PowerPC"") ||
MachineType.Equals(""AIX"") ||
MachineType.Equals(""Debian"") ||
MachineType.Contains(""Linux"") ||
MachineType.Contains(""net-snmp"") ||
MachineType.Contains(""Sun Microsystems"") ||
MachineType.Contains(""SunOS"") ||
MachineType.Contains(""Solaris"") ||
MachineType.Contains(""FreeBSD"") ||
Description.Contains(""HP-UX"") ||
Vendor.Equals(""Linux"")
");

                        Interlocked.Exchange(ref ServerClassificationDelegate, defaultDelegate);
                    }
                }
            }

            // A fresh context is built for every call, so nothing from one classification carries
            // over to the next.
            var cc = new ServerClassificationContext
            {
                MachineType = new ClassificationContextValue(machineType ?? string.Empty),
                Description = new ClassificationContextValue(description ?? string.Empty),
                Vendor = new ClassificationContextValue(vendor ?? string.Empty),
            };

            return ServerClassificationDelegate.Invoke(cc);
        }

        /// <summary>
        /// Walks the OID prefixes like GetSWDiscoveryVendor, but asks the DAL for a numeric
        /// category. Returns default(NodeCategory) when no level has one, and this method does not
        /// cache.
        /// </summary>
        private static NodeCategory GetNodeCategoryFromSWDiscovery(string oid)
        {
            NodeCategory? ret = null;

            // Category values 3, 4 and 5 from the DAL are all reported as 1, before the cast to
            // NodeCategory.
            List<int> toRouter = new List<int> { 3, 4, 5 };

            if (!oid.EndsWith(".", StringComparison.Ordinal))
            {
                oid = oid + ".";
            }
            while (!string.IsNullOrEmpty(oid))
            {
                var lostCategory = DiscoveryDAL.GetCategory(oid);
                if (lostCategory.HasValue && toRouter.Contains(lostCategory.Value))
                {
                    lostCategory = 1;
                }
                ret = (NodeCategory?)lostCategory;
                // The first level with any category ends the walk; otherwise the next shorter
                // prefix is tried, ending with an empty string.
                if (ret != null)
                {
                    break;
                }
                else if (oid.Length > 1)
                {
                    oid = oid.Substring(0, oid.Length - 1);
                    oid = oid.Substring(0, oid.LastIndexOf(".", StringComparison.Ordinal) + 1);
                }
                else
                {
                    oid = string.Empty;
                }
            }
            
            return ret.GetValueOrDefault();
        }

        /// <summary>
        /// Resolves through the database walk with a cache around it. The lock covers only the read
        /// and the write, not the DAL walk. Two threads missing the same key may both query, and
        /// each stores the same result.
        /// </summary>
        public static NodeCategory GetNodeCategory(string sysObjectId, string machineType, string description, string vendor = null)
        {
            return GetNodeCategoryInternal(
                sysObjectId, machineType, description, vendor,
                oid =>
                {
                    NodeCategory category;

                    bool found;
                    lock (((ICollection)nodeCategoryCache).SyncRoot)
                    {
                        found = nodeCategoryCache.TryGetValue(sysObjectId, out category);
                    }

                    if (!found)
                    {
                        category = GetNodeCategoryFromSWDiscovery(sysObjectId);

                        lock (((ICollection)nodeCategoryCache).SyncRoot)
                        {
                            nodeCategoryCache[sysObjectId] = category;
                        }
                    }

                    return category;
                });
        }

        /// <summary>
        /// Uses a caller-supplied categorizer instead of the database and cache. It takes the exact
        /// or closest parent entry for the OID and defaults to Other.
        /// </summary>
        public static NodeCategory GetNodeCategory(string sysObjectId, string machineType, string description, string vendor, TreeCategorizer<string, string, NodeCategory> categorizer)
        {
            return GetNodeCategoryInternal(
                sysObjectId, machineType, description, vendor,
                oid =>
                {
                    return categorizer
                        .LookUp(oid, NodeCategory.Other, TreeSearchType.ExactOrClosestParent, false);
                });
        }

        /// <summary>
        /// Shared order for both overloads: the server classification wins over anything the OID
        /// says. A blank sysObjectId then gives Other, and only a non-blank one reaches the
        /// resolver.
        /// </summary>
        internal static NodeCategory GetNodeCategoryInternal(string sysObjectId, string machineType, string description, string vendor, Func<string, NodeCategory> resolver)
        {
            if (IsServerClassificiation(machineType, description, vendor))
                return NodeCategory.Server;

            if (string.IsNullOrWhiteSpace(sysObjectId))
                return NodeCategory.Other;

            return resolver(sysObjectId);
        }

        /// <summary>
        /// Descriptions with a build of 9841 or more have every "Version 6.3" rewritten to "Version
        /// 10.0". "Version 6.3 (Build 10240)" becomes "Version 10.0 (Build 10240)", while build
        /// 9600 or a missing build leaves the text unchanged.
        /// </summary>
        public static string FixIOSVersionInDescription(string description)
        {
            if (string.IsNullOrEmpty(description)) return description;

            var buildMatch = Regex.Match(description, BuildNumberRegEx);
            // Only the first "Build" number in the text decides whether the rewrite happens.
            if (!buildMatch.Success || uint.Parse(buildMatch.Value) < 9841) return description;

            return Regex.Replace(description, @"(?<=Version\s)6\.3", "10.0");
        }

        /// <summary>
        /// Combines the first "Version x.y" and the first "Build n" into a Version. "Version 10.0
        /// (Build 17763)" gives 10.0.17763. If either part is missing it returns null, which
        /// GetDeviceType treats as the lowest build tier.
        /// </summary>
        private static Version GetOsVersionFromDescription(string description)
        {
            var versionMatch = Regex.Match(description, @"(?<=Version\s)(\d+)\.(\d+)");
            var buildMatch = Regex.Match(description, BuildNumberRegEx);

            if (!versionMatch.Success || !buildMatch.Success)
            {
                return null;
            }

            return new Version(int.Parse(versionMatch.Groups[1].Value), int.Parse(versionMatch.Groups[2].Value), int.Parse(buildMatch.Value));
        }
    }
}
