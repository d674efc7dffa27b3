/*
 * Derives node details from SNMP system object IDs and system descriptions: vendor names and
 * icons, device types, software version and image strings, Windows machine types and node
 * categories. Vendor and category lookups walk an OID up toward the root one octet at a time,
 * query NTMDiscoveryDAL at each level, and cache the answer per input in static dictionaries
 * shared by all callers. For node categories, server classification runs first through a delegate
 * over case-insensitive string wrappers. Only when it returns false is the OID resolved, either
 * through the cache or through a supplied tree categorizer.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Dynamic;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public static class NTMNodeDetailHelper
    {

        private static readonly Log log = new Log();
        private static IDiscoveryDatabaseDAL discoveryDAL = null;
        private static object dalLock = new object();
        public const string NodeOID_sysObjectIDPrefix = "1.3.6.1.4.1.";
        public const string LinuxVendorIcon = "Linux.png";
        /// <summary>
        /// vendorCache and vendorIconCache are locked on themselves and nodeCategoryCache on its
        /// SyncRoot; each is read and written only under its own lock.
        /// </summary>
        private static Dictionary<string, string> vendorCache = new Dictionary<string, string>();
        private static Dictionary<string, string> vendorIconCache = new Dictionary<string, string>();
        private static Dictionary<string, ValteMex.Orion.Core.Common.Enums.NodeCategory> nodeCategoryCache = new Dictionary<string, NodeCategory>();
        /// <summary>
        /// Maps a vendor name to its enterprise ID; it is concurrent, so GetVendorIconByName reads
        /// and writes it without a lock.
        /// </summary>
        private static ConcurrentDictionary<string, int> DiscoveryVendors = new ConcurrentDictionary<string, int>();
        private static readonly object Gate = new object();
        private static Dictionary<string, string> sysObjectVendor = new Dictionary<string, string>();
        private static Dictionary<string, int> intNameMap = new Dictionary<string, int>();
        private static Dictionary<string, int> intDescMap = new Dictionary<string, int>();


        public static string UnknownVendorText
        {
            get { return "Unknown"; }
        }

        public static string UnknownMachineTypeText
        {
            get { return "Unknown"; }
        }

        private static string ResourceLookup(string prefix, string value)
        {
            return value.Trim();
        }

        /// <summary>
        /// A null category gives an empty string; otherwise the text is the enum member's name,
        /// trimmed.
        /// </summary>
        public static string GetNodeCategoryDisplayText(NodeCategory? nodeCategory)
        {
            if (!nodeCategory.HasValue)
                return string.Empty;

            return ResourceLookup("NodeCategory", nodeCategory.Value.ToString());
        }

        /// <summary>
        /// The version is the text after " Version" plus one more character, cut at the first
        /// newline, with trailing commas and spaces removed. For "Software (C2960-M), Version
        /// 12.2(50)SE4," followed by a newline, it returns "12.2(50)SE4". A description that starts
        /// with CMTS_V is parsed again and overrides this: "CMTS_V05.01, x" gives "05.01". Empty
        /// inputs and ESX server OIDs give an empty string.
        /// </summary>
        public static string GetIOSVersion(string sysObjectID, string description)
        {
            string iosVersion = string.Empty;

            if (string.IsNullOrEmpty(sysObjectID))
                return iosVersion;

            if (string.IsNullOrEmpty(description))
                return iosVersion;


            // Contains, not equality, so any OID that holds the ESX ID anywhere skips parsing.
            if (!sysObjectID.Contains(NTMDiscoveryDAL.ESXServerOID))
            {

                int idx = description.IndexOf(" Version");
                // idx + 9 <= Length keeps Substring in range; when the phrase ends the text, the
                // version is an empty string.
                if (idx != -1 && idx + 9 <= description.Length)
                {
                    iosVersion = description.Substring(idx + 9);

                    //remove anything after a newline
                    int nl = iosVersion.IndexOf(System.Environment.NewLine);
                    if (nl != -1)
                        iosVersion = iosVersion.Substring(0, nl);

                    //the last character sometimes is a , and sometimes is a space
                    iosVersion = iosVersion.TrimEnd(new char[] { ',', ' ' });
                }

                if (description.StartsWith("CMTS_V"))
                {
                    //the version follows the CMTS_V prefix and ends at the first , character
                    int commaIdx = description.IndexOf(',');
                    if (commaIdx != -1)
                    {
                        // Starting at 6 skips the six-character prefix; no comma can lie inside
                        // that prefix, so the length is never negative.
                        iosVersion = description.Substring(6, commaIdx - 6).Trim();
                    }
                }
            }

            return iosVersion;
        }

        /// <summary>
        /// Takes the text before the first " Version" and returns what lies between its last "("
        /// and last ")": "Software (C2960-M), Version 12.2(50)" gives "C2960-M". If either bracket
        /// is missing, or the last ")" comes before the last "(", the result is empty.
        /// </summary>
        public static string GetIOSImage(string sysObjectID, string description)
        {
            string iosImage = string.Empty;
            if (string.IsNullOrEmpty(sysObjectID))
                return iosImage;

            if (string.IsNullOrEmpty(description))
                return iosImage;

            if (!sysObjectID.Contains(NTMDiscoveryDAL.ESXServerOID))
            {

                int iosVersionIndex = description.IndexOf(" Version");
                if (iosVersionIndex != -1)
                {
                    //find the open and closing parenthesis before we find " Version"
                    string wellLoad = description.Substring(0, iosVersionIndex);
                    int leftParen = wellLoad.LastIndexOf("(");
                    int rightParen = wellLoad.LastIndexOf(")");

                    if (leftParen != -1 && rightParen != -1 && leftParen < rightParen)
                    {
                        //return that image name inside
                        iosImage = wellLoad.Substring(leftParen + 1, rightParen - leftParen - 1);
                    }
                }
            }
            return iosImage;
        }

        /// <summary>
        /// The icon name is the enterprise number after 1.3.6.1.4.1. plus .gif. For
        /// "1.3.6.1.4.1.9.1.5" the text after the prefix is "9.1.5.", and everything up to its
        /// first period gives "9.gif". OIDs outside that prefix, or with nothing after it, give
        /// Unknown.gif. The whole lookup runs under the cache lock.
        /// </summary>
        public static string GetVendorIconByOID(string oid)
        {
            string vendorIcon = "Unknown.gif";

            if (string.IsNullOrEmpty(oid))
                return vendorIcon;

            lock (vendorIconCache)
            {
                if (!vendorIconCache.TryGetValue(oid, out vendorIcon))
                {
                    vendorIcon = "Unknown.gif";

                    //use the enterprise OID to determine the 
                    //vendor icon
                    if (oid.StartsWith(NTMNodeDetailHelper.NodeOID_sysObjectIDPrefix))
                    {
                        if (!oid.EndsWith("."))
                        {
                            // The added period ensures a period follows the enterprise number, so
                            // "1.3.6.1.4.1.9" still yields "9.gif".
                            oid += ".";
                        }

                        string decodeOID = oid.Substring(NTMNodeDetailHelper.NodeOID_sysObjectIDPrefix.Length);
                        int nextPeriod = decodeOID.IndexOf('.');
                        if (nextPeriod > 0)
                        {
                            vendorIcon = string.Format("{0}.gif", decodeOID.Substring(0, nextPeriod));
                        }
                    }

                    vendorIconCache[oid] = vendorIcon;
                    return vendorIcon;
                }
                else
                {
                    return vendorIcon;
                }
            }
        }

        /// <summary>
        /// The icon name is the enterprise ID looked up for the vendor name plus .gif, so ID 9
        /// gives "9.gif". Each name's ID is stored in DiscoveryVendors after its first lookup, so
        /// later calls skip that lookup. Blank names give Unknown.gif.
        /// </summary>
        public static string GetVendorIconByName(string vendorName)
        {
            string vendorIcon = "Unknown.gif";

            if (string.IsNullOrWhiteSpace(vendorName))
            {
                return vendorIcon;
            }
            if (!DiscoveryVendors.TryGetValue(vendorName, out var vendorID))
            {
                int enterpriseId = DiscoveryDatabaseDAL.GetEnterpriseID(vendorName);
                DiscoveryVendors[vendorName] = enterpriseId;
                vendorID = enterpriseId;
            }

            return $"{vendorID}.gif";

        }

        /// <summary>
        /// This function sets vendor name and vendor OID using the following algorithm:
        ///   1. Calculates the SWDiscoveryVendorName (which use the full OID)
        ///   2. Takes the first 7 parts of the OID as the vendor OID
        /// This method will return Unknown if vendor cannot be associated.
        /// </summary>
        public static string GetDeviceType(string oid, string systemDescription, out string vendorOID)
        {
            string swVendor = string.Empty;
            vendorOID = string.Empty;
            if (oid != null)
            {
                swVendor = GetSWDiscoveryVendor(oid);
                // make sure vendorOID part of OID that contains vendor entrprise id. 
                string[] oidParts = oid.Split('.');
                // Keeps at most the first seven dot-separated parts: "1.3.6.1.4.1.311.1.1.3.1.2"
                // gives "1.3.6.1.4.1.311", then a period is appended.
                vendorOID = string.Join(".", oidParts, 0, Math.Min(oidParts.Length, 7));

                if (!vendorOID.EndsWith("."))
                {
                    vendorOID = vendorOID + ".";
                }
            }
            else
            {
                // With a null OID, vendorOID is still empty here, so the vendor comes back as the
                // unknown text.
                swVendor = GetSWDiscoveryVendor(vendorOID);
            }
            string sysObjID = oid ?? string.Empty;
            // Only an exact match with the ESX server OID gets this fixed name, ahead of the
            // vendor table.
            if (sysObjID == @"1.3.6.1.4.1.6876.60.1")
            {
                return "VMware ESX Server";
            }

            // For Microsoft OIDs, the version in the description picks the Windows name that
            // replaces "Windows NT" in the vendor text; vendor text without "Windows NT" comes
            // back unchanged. The checks run in order, and the first hit wins. OIDs containing
            // 1.3.6.1.4.1.311.1.1.3.1.1 take the first name of each pair, so Version 6.1 gives
            // Windows 7 there and Windows 2008 R2 otherwise. A description matching none of the
            // checks falls through to the plain vendor.
            bool isMicrosoftNode = sysObjID.Contains("1.3.6.1.4.1.311.");
            if (isMicrosoftNode && !string.IsNullOrEmpty(systemDescription))
            {
                log.DebugFormat("OID: {0}; systemDescription {1};", sysObjID, systemDescription);
                if (systemDescription.Contains("Version 5.1"))
                {
                    return swVendor.Replace("Windows NT", "Windows XP");
                }
                else if (systemDescription.Contains("Version 5.2"))
                {
                    // oid cannot be null here, because a null oid leaves sysObjID empty and the
                    // Microsoft test fails.
                    if (oid.Contains("1.3.6.1.4.1.311.1.1.3.1.1"))
                    {
                        return swVendor.Replace("Windows NT", "Windows XP x64");
                    }
                    return swVendor.Replace("Windows NT", "Windows 2003");
                }
                else if (systemDescription.Contains("Windows 2000"))
                {
                    return swVendor.Replace("Windows NT", "Windows 2000");
                }
                else if (systemDescription.Contains("Version 6.0"))
                {
                    return swVendor.Replace("Windows NT", sysObjID.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows Vista" : "Windows 2008");
                }
                else if (systemDescription.Contains("Version 6.1"))
                {
                    return swVendor.Replace("Windows NT", sysObjID.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 7" : "Windows 2008 R2");
                }
                else if (systemDescription.Contains("Version 6.2"))
                {
                    return swVendor.Replace("Windows NT", sysObjID.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8" : "Windows 2012");
                }
                else if (systemDescription.Contains("Version 6.3"))
                {
                    return swVendor.Replace("Windows NT", sysObjID.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8.1" : "Windows 2012 R2");
                }
                else if (systemDescription.Contains("Version 10.0"))
                {
                    return swVendor.Replace("Windows NT", sysObjID.Contains("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 10" : "Windows 2016");
                }
            }
            if (string.IsNullOrEmpty(swVendor))
            {
                swVendor = NTMNodeDetailHelper.UnknownVendorText;
            }
            return swVendor;
        }

        /// <summary>
        /// Same as the three-argument overload, with the vendor OID discarded.
        /// </summary>
        public static string GetDeviceType(string oid, string description)
        {
            string vendorOIDTemp;
            return GetDeviceType(oid, description, out vendorOIDTemp);
        }

        /// <summary>
        /// Cuts the OID down to the prefix plus the first component after it before the vendor
        /// lookup. For "1.3.6.1.4.1.9.1.5" the search for "." starts at index 13, finds it at 13,
        /// and gives "1.3.6.1.4.1.9". An OID with no later period is passed on whole.
        /// </summary>
        public static string GetVendorName(string oid)
        {

            if (string.IsNullOrEmpty(oid))
                return UnknownVendorText;

            if (oid.Contains(NodeOID_sysObjectIDPrefix) && oid.Length > (NodeOID_sysObjectIDPrefix.Length + 1) && oid.Substring(NodeOID_sysObjectIDPrefix.Length + 1).Contains("."))
            {
                oid = oid.Substring(0, oid.IndexOf(".", NodeOID_sysObjectIDPrefix.Length + 1));

            }
            return GetSWDiscoveryVendor(oid);
        }

        /// <summary>
        /// Returns the first vendor the table holds for the OID or one of its parents, and turns a
        /// stored "Unknown" in any letter case into UnknownVendorText. The answer, including a
        /// miss, is cached under the OID as passed in. The whole walk holds the cache lock, so
        /// concurrent callers wait for it.
        /// </summary>
        public static string GetSWDiscoveryVendor(string oid)
        {
            string vendor = UnknownVendorText;

            if (string.IsNullOrEmpty(oid))
                return vendor;

            lock (vendorCache)
            {
                string origOid = oid;
                if (!vendorCache.TryGetValue(oid, out vendor))
                {
                    vendor = UnknownVendorText;

                    if (!oid.EndsWith(".", StringComparison.Ordinal))
                        oid += ".";

                    // "1.3.6.1.4.1.9.1.5." tries that key, then "1.3.6.1.4.1.9.1.", then
                    // "1.3.6.1.4.1.9.", and so on. At "1." the trim leaves "1", which has no
                    // period, so Substring(0, 0) empties it and the loop ends.
                    while (oid.Length > 0)
                    {
                        string tempVendor = NTMDiscoveryDAL.GetVendor(oid);
                        if (tempVendor != null)
                        {
                            vendor = tempVendor.Equals("Unknown", StringComparison.OrdinalIgnoreCase) ? UnknownVendorText : tempVendor;
                            break;
                        }
                        if (oid.Length > 1)
                        {
                            //we have to remove the last character first, or else
                            //the cases like "1.3.6.1.4.1.9.12." won't work
                            oid = oid.Substring(0, oid.Length - 1);
                            //drop the last octet
                            oid = oid.Substring(0, oid.LastIndexOf(".") + 1);
                        }
                        else
                        {
                            oid = string.Empty;
                        }
                    }
                    vendorCache[origOid] = vendor;
                    return vendor;
                }
                else
                {
                    return vendor;
                }
            }
        }

        /// <summary>
        /// Maps a Windows version number and the machine type text to a display name. Major and
        /// Minor choose the branch, and the machine type only splits each version; an unlisted
        /// version returns the machine type unchanged. Text tests are case-insensitive substring
        /// matches. osVersion is read by the log call before the try, so it must be non-null. An
        /// exception inside the checks, such as from a null machine type, is logged, and the name
        /// chosen so far is returned, which starts as the unknown text.
        /// </summary>
        public static string GetWindowsMachineType(string machineType, Version osVersion)
        {
            string machineInfo = NodeDetailHelper.UnknownMachineTypeText;
            log.DebugFormat("machineType: {0}; osVersion: {1};", machineType, osVersion.Minor);
            try
            {
                bool is_x64 = (machineType.IndexOf(@"X64", 0, StringComparison.OrdinalIgnoreCase) != -1);
                if (osVersion.Major == 5 && osVersion.Minor == 0)
                {
                    machineInfo = @"Windows 2000 Workstation";
                    if (machineType.IndexOf(@"Server", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        machineInfo = @"Windows 2000 Server";
                    }
                }
                else if (osVersion.Major == 5 && osVersion.Minor == 1)
                {
                    machineInfo = @"Windows XP Workstation";
                }
                else if (osVersion.Major == 5 && osVersion.Minor == 2)
                {
                    // For version 5.2, an XP machine type without X64 keeps the unknown text; any
                    // text without XP is Windows 2003 Server.
                    if (machineType.IndexOf(@"XP", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        if (machineType.IndexOf(@"X64", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            machineInfo = @"Windows XP x64 Workstation";
                        }
                    }
                    else
                    {
                        machineInfo = @"Windows 2003 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 0)
                { //windows 2008
                    if (machineType.IndexOf(@"Vista", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        machineInfo = @"Windows Vista Workstation";
                    }
                    else
                    {// Windows 2008 (Win 6 SP1)
                        machineInfo = @"Windows 2008 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 1)
                { //windows 2008 R2
                    // Plain substring tests, so "Windows" together with a 7 anywhere in the text
                    // counts as Windows 7.
                    if ((machineType.IndexOf(@"Windows", 0, StringComparison.OrdinalIgnoreCase) != -1) && (machineType.IndexOf(@"7", 0, StringComparison.OrdinalIgnoreCase) != -1))
                    {
                        machineInfo = @"Windows 7 Workstation";
                    }
                    else if (machineType.IndexOf(@"Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        machineInfo = @"Windows 7 Embedded";
                    }
                    else
                    {// Windows 2008 R2 (Win 6.1 SP1)
                        machineInfo = @"Windows 2008 R2 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 2)
                {
                    if ((machineType.IndexOf(@"Windows", 0, StringComparison.OrdinalIgnoreCase) != -1) && (machineType.IndexOf(@"8", 0, StringComparison.OrdinalIgnoreCase) != -1))
                    {
                        machineInfo = (machineType.IndexOf(@"Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1) ? @"Windows 8 Embedded" : @"Windows 8 Workstation";
                    }
                    else
                    { // Windows 2012 (Win 6.2)
                        machineInfo = @"Windows 2012 Server";
                    }
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 3)
                {
                    if ((machineType.IndexOf(@"Windows", 0, StringComparison.OrdinalIgnoreCase) != -1) && (machineType.IndexOf(@"8", 0, StringComparison.OrdinalIgnoreCase) != -1))
                    {
                        machineInfo = (machineType.IndexOf(@"Embedded", 0, StringComparison.OrdinalIgnoreCase) != -1) ? @"Windows 8.1 Embedded" : @"Windows 8.1 Workstation";
                    }
                    else
                    { // Windows 2012 R2 (Win 6.3)
                        machineInfo = @"Windows 2012 R2 Server";
                    }
                }
                else if (osVersion.Major == 10 && osVersion.Minor == 0)
                {
                    // Windows 11 needs both "11" in the text and a build of 22000 or higher; its
                    // IoT test looks for "IoT " with a trailing space, while the Windows 10 test
                    // has no space. Otherwise a text with "Windows" and "10" is Windows 10.
                    // Anything else is a server chosen by build: 14393 gives 2016, 17763 gives
                    // 2019 and 20348 gives 2022.
                    if ((machineType.IndexOf(@"11", 0, StringComparison.OrdinalIgnoreCase) != -1 && osVersion.Build >= 22000)) //Windows client OS
                    {
                        machineInfo = machineType.IndexOf(@"IoT ", 0, StringComparison.OrdinalIgnoreCase) != -1
                        ? @"Windows 11 IoT"
                        : @"Windows 11 Workstation";
                    }
                    else if ((machineType.IndexOf(@"Windows", 0, StringComparison.OrdinalIgnoreCase) != -1) && (machineType.IndexOf(@"10", 0, StringComparison.OrdinalIgnoreCase) != -1)) //Windows client OS
                    {
                        machineInfo = machineType.IndexOf(@"IoT", 0, StringComparison.OrdinalIgnoreCase) != -1
                        ? @"Windows 10 IoT"
                        : @"Windows 10 Workstation";
                    }
                    else //Windows server OS
                    {
                        if (osVersion.Build < 17623)
                        {
                            machineInfo = @"Windows 2016 Server";
                        }
                        else if (osVersion.Build < 20348)
                        {
                            machineInfo = @"Windows 2019 Server";
                        }
                        else
                        {
                            machineInfo = @"Windows 2022 Server";
                        }
                    }
                }
                else
                {
                    machineInfo = machineType;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error Getting MachineType for Windows Version:{0},MachineType:{1} Exception:{2}", osVersion.ToString(), machineType, e);
            }

            return machineInfo;
        }

        private static Func<ServerClassificationContext, bool> ServerClassificationDelegate;

        /// <summary>
        /// Each input is wrapped with null turned into an empty string, so the delegate's string
        /// tests never see null, and the delegate's answer is returned as is.
        /// </summary>
        public static bool IsServerClassificiation(string machineType, string description, string vendor = null)
        {
            var context = new ServerClassificationContext()
            {
                MachineType = new ClassificationContextValue(machineType ?? string.Empty),
                Description = new ClassificationContextValue(description ?? string.Empty),
                Vendor = new ClassificationContextValue(vendor ?? string.Empty)
            };
            return ServerClassificationDelegate(context);
        }

        /// <summary>
        /// Equals, StartsWith, EndsWith and Contains use ordinal case-insensitive matching by
        /// default; passing caseSensitive as true switches to a case-sensitive invariant-culture
        /// comparison.
        /// </summary>
        [DynamicLinqInvocationAllowed]
        internal class ClassificationContextValue
        {
            public string Value { get; set; }

            public ClassificationContextValue(string v)
            {
                Value = v;
            }

            public bool Equals(string match) => Value.Equals(match, StringComparison.OrdinalIgnoreCase);
            public bool Equals(string match, bool caseSensitive) => Value.Equals(match, caseSensitive ? StringComparison.InvariantCulture : StringComparison.OrdinalIgnoreCase);
            public bool StartsWith(string match) => Value.StartsWith(match, StringComparison.OrdinalIgnoreCase);
            public bool StartsWith(string match, bool caseSensitive) => Value.StartsWith(match, caseSensitive ? StringComparison.InvariantCulture : StringComparison.OrdinalIgnoreCase);
            public bool EndsWith(string match) => Value.EndsWith(match, StringComparison.OrdinalIgnoreCase);
            public bool EndsWith(string match, bool caseSensitive) => Value.EndsWith(match, caseSensitive ? StringComparison.InvariantCulture : StringComparison.OrdinalIgnoreCase);
            public bool Contains(string match) => Value.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0;
            public bool Contains(string match, bool caseSensitive) => Value.IndexOf(match, caseSensitive ? StringComparison.InvariantCulture : StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal class ServerClassificationContext
        {
            public ClassificationContextValue MachineType { get; set; }
            public ClassificationContextValue Description { get; set; }
            public ClassificationContextValue Vendor { get; set; }
        }

        /// <summary>
        /// Uses the same octet-by-octet walk as GetSWDiscoveryVendor, but over categories. Category
        /// 3, 4 or 5 becomes Network, and any other stored number is cast straight to NodeCategory.
        /// If no level has a category, Unknown is returned. This method takes no lock and caches
        /// nothing itself.
        /// </summary>
        private static NodeCategory GetNodeCategoryFromSWDiscovery(string oid)
        {
            NodeCategory? nodeCategory = null;

            //these are the enterprise categories
            //3, 4 and 5 are the generic network node objects
            var generic = new List<int> { 3, 4, 5 };


            // A null oid would throw here; GetNodeCategoryInternal only passes IDs that are not
            // blank.
            if (!oid.EndsWith(".", StringComparison.Ordinal))
                oid += ".";

            while (!string.IsNullOrEmpty(oid))
            {
                int? ty = NTMDiscoveryDAL.GetCategory(oid);

                if (ty.HasValue && generic.Contains(ty.Value))
                    ty = (int)NodeCategory.Network;

                nodeCategory = (NodeCategory?)ty;

                //did we find one, then break out
                if (nodeCategory.HasValue)
                    break;

                //otherwise, we pop off the one
                if (oid.Length > 1)
                {
                    //we have to remove the last character first, or else
                    //the cases like "1.3.6.1.4.1.9.12." won't work
                    oid = oid.Substring(0, oid.Length - 1);
                    //drop the last octet
                    oid = oid.Substring(0, oid.LastIndexOf(".", StringComparison.Ordinal) + 1);
                }
                else
                {
                    oid = string.Empty;
                }
            }
            return nodeCategory ?? NodeCategory.Unknown;
        }

        /// <summary>
        /// Caches the category per sysObjectId. The lock covers only the dictionary read and write,
        /// so the walk runs unlocked. Two callers that miss on the same ID may both compute it and
        /// store the same result twice.
        /// </summary>
        public static NodeCategory GetNodeCategory(string sysObjectId, string machineType, string description, string vendor = null)
        {
            return GetNodeCategoryInternal(
                sysObjectId, machineType, description, vendor, (oid) =>
                {
                    NodeCategory cat;
                    bool found;
                    lock (((ICollection)nodeCategoryCache).SyncRoot)
                    {
                        found = nodeCategoryCache.TryGetValue(sysObjectId, out cat);
                    }
                    if (!found)
                    {
                        cat = NTMNodeDetailHelper.GetNodeCategoryFromSWDiscovery(sysObjectId);
                        lock (((ICollection)nodeCategoryCache).SyncRoot)
                        {
                            nodeCategoryCache[sysObjectId] = cat;
                        }
                    }
                    return cat;
                });
        }

        /// <summary>
        /// Resolves the ID through the caller's categorizer, passing Unknown and the
        /// ExactOrClosestParent search type; nothing is cached here.
        /// </summary>
        public static NodeCategory GetNodeCategory(string sysObjectId, string machineType, string description, string vendor, TreeCategorizer<string, string, NodeCategory> categorizer)
        {
            return GetNodeCategoryInternal(
                sysObjectId, machineType, description, vendor, (oid) =>
                {
                    return categorizer.LookUp(oid, NodeCategory.Unknown, TreeSearchType.ExactOrClosestParent, false);
                });
        }

        /// <summary>
        /// Server classification comes first: a server verdict returns Server even for a blank ID.
        /// Otherwise a blank ID gives Unknown, and only then is the resolver called.
        /// </summary>
        internal static NodeCategory GetNodeCategoryInternal(string sysObjectId, string machineType, string description, string vendor, Func<string, NodeCategory> resolver)
        {
            if (NTMNodeDetailHelper.IsServerClassificiation(machineType, description, vendor))
            {
                return NodeCategory.Server;
            }

            if (string.IsNullOrWhiteSpace(sysObjectId))
            {
                return NodeCategory.Unknown;
            }

            return resolver(sysObjectId);
        }

        /// <summary>
        /// When the first number after "Build " is 9841 or more, every "Version 6.3" becomes
        /// "Version 10.0". "Version 6.3 (Build 10240)" becomes "Version 10.0 (Build 10240)", while
        /// Build 9600 leaves the text unchanged.
        /// </summary>
        public static string FixIOSVersionInDescription(string description)
        {
            var buildMatch = Regex.Match(description, @"(?<=Build\s)\d+");
            if (!buildMatch.Success || uint.Parse(buildMatch.Value) < 9841)
                return description;
            return Regex.Replace(description, @"(?<=Version\s)6\.3", "10.0");
        }
    }
}
