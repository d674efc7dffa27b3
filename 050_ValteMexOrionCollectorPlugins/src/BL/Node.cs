/*
 * Wraps a generic Entity property bag as a typed network node and turns its stored values into
 * SNMP and WMI credential objects. Nearly every property reads and writes one string-keyed entry
 * of the wrapped entity, using the keys declared in the nested Property class. Reads go through
 * GetPropertyValue, which logs a warning for a key the entity does not hold. A few values come
 * from Entity members instead of the bag: Id, Status, AgentAddress and UnlicensedPollingTags. The
 * static Get…PollingProperties methods list the node keys that each kind of poller needs to have
 * loaded before the credential factories can work.
 */
using System;
using System.Collections.Generic;
using ValteMex.Collector.Contract;
using ValteMex.Collector.Contract.PollingTags;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Settings;
using SNMPVersion = ValteMex.Orion.Core.Models.Credentials.SNMPVersion;
using SNMPv3AuthType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType;
using SNMPv3PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType;
using SnmpCredentials = ValteMex.Orion.Core.Models.Credentials.SnmpCredentials;

namespace ValteMex.Orion.Collector.Plugins.BL
{
    /// <summary>
    /// Keeps no state of its own beyond the wrapped entity, so two Node instances built over the
    /// same entity see each other's writes.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Backing store for all properties; it is replaced by FromEntity and handed out unchanged
        /// by ToEntity.
        /// </summary>
        private Entity _entity;
        /// <summary>
        /// A single logger shared by every Node instance; it receives the uninitialized-property
        /// warnings and the WMI credential messages.
        /// </summary>
        private static readonly Log _log = new Log();
        /// <summary>
        /// Key names used to look values up in the entity's property bag; lookups compare against
        /// the string values, not the constant names.
        /// </summary>
        public static class Property
        {
            public const string NodeID = @"NodeID";

            public const string EngineID = @"EngineID";

            public const string Status = @"Status";
            public const string StatusLED = @"StatusLED";
            public const string CustomStatus = @"CustomStatus";
            public const string PolledStatus = @"PolledStatus";
            public const string ChildStatus = @"ChildStatus";

            /// <summary>
            /// The value differs from the constant name here, so code that builds keys from C#
            /// names would miss the stored "IP_Address" entry.
            /// </summary>
            public const string IPAddress = @"IP_Address";
            public const string IPAddressType = @"IP_Address_Type";
            public const string IP = @"IP";
            public const string IPAddressGUID = @"IPAddressGUID";

            public const string SNMPVersion = @"SNMPVersion";
            public const string Community = @"Community";
            public const string AgentPort = @"AgentPort";
            public const string SNMPv3AuthType = @"SNMPv3AuthType";

            public const string SNMPv3PrivacyType = @"SNMPv3PrivacyType";
            public const string RWCommunity = @"RWCommunity";

            public const string SNMPv3PrivKeyIsPwd = @"SNMPv3PrivKeyIsPwd";
            public const string SNMPv3AuthKeyIsPwd = @"SNFSc4BxnlHykXpUkg";
            public const string SNMPv3PrivKey = @"SNMPv3PrivKey";
            public const string SNMPv3AuthKey = @"SNMPv3AuthKey";
            public const string SNMPv3Username = @"SNMPv3Username";
            public const string SNMPv3Context = @"SNMPv3Context";

            public const string SNMPV2Only = @"SNMPV2Only";
            public const string PollInterval = @"PollInterval";
            public const string TopologyPollInterval = @"TopologyPollInterval";
            public const string TopologyThrottling = @"TopologyThrottling";

            public const string StatCollection = @"StatCollection";
            public const string RediscoveryInterval = @"RediscoveryInterval";

            public const string Caption = @"Caption";
            public const string Vendor = @"Vendor";
            public const string Description = @"Description";
            public const string MachineType = @"MachineType";
            public const string IsServer = @"IsServer";
            public const string Category = @"Category";
            public const string CustomCategory = @"CustomCategory";
            public const string LastSync = @"LastSync";
            public const string NextRediscovery = @"NextRediscovery";
            public const string VendorIcon = @"VendorIcon";
            public const string Location = @"Location";
            public const string Contact = @"Contact";

            public const string IOSImage = @"IOSImage";
            public const string IOSVersion = @"IOSVersion";

            public const string SystemUpTime = @"SystemUpTime";
            public const string LastBoot = @"LastBoot";
            public const string SysObjectID = @"SysObjectID";

            public const string SysName = @"SysName";
            public const string DNS = @"DNS";
            public const string ObjectSubType = @"ObjectSubType";
            public const string EntityType = @"EntityType";
            public const string DynamicIP = @"DynamicIP";
            public const string NextPoll = @"NextPoll";

            public const string External = @"External";

            public const string Severity = @"Severity";
            public const string NodeDescription = @"NodeDescription";
            public const string GroupStatus = @"GroupStatus";
            public const string StatusDescription = @"StatusDescription";
            public const string NodeName = @"NodeName";
            public const string CMTS = @"CMTS";
            public const string BlockUntil = @"BlockUntil";

            public const string ResponseTime = @"ResponseTime";
            public const string PercentLoss = @"PercentLoss";
            public const string AvgResponseTime = @"AvgResponseTime";
            public const string MinResponseTime = @"MinResponseTime";
            public const string MaxResponseTime = @"MaxResponseTime";

            public const string UnManaged = @"UnManaged";
            public const string UnManageUntil = @"UnManageUntil";
            public const string UnManageFrom = @"UnManageFrom";

            public const string WmiSharedCrednetialID = @"WmiSharedCrednetialID";
            /// <summary>
            /// The Wmi credential constants map to "WmiSharedCrednetialID", "WmiUsername" and
            /// "WmiPassword", and these exact strings are what GetWmiPollingProperties requests.
            /// </summary>
            public const string WmiSharedCrednetialUsername = @"WmiUsername";
            public const string WmiSharedCrednetialPassword = @"WmiPassword";

            public const string LastSystemUpTimePollUtc = @"LastSystemUpTimePollUtc";
            public const string CPUCount = @"CPUCount";
            public const string CPULoad = @"CPULoad";
            public const string TotalMemory = @"TotalMemory";
            public const string MemoryUsed = @"MemoryUsed";
            public const string PercentMemoryUsed = @"PercentMemoryUsed";

            public const string BufferNoMemThisHour = @"BufferNoMemThisHour";
            public const string BufferNoMemToday = @"BufferNoMemToday";
            public const string BufferSmMissThisHour = @"BufferSmMissThisHour";
            public const string BufferSmMissToday = @"BufferSmMissToday";
            public const string BufferMdMissThisHour = @"BufferMdMissThisHour";
            public const string BufferMdMissToday = @"BufferMdMissToday";
            public const string BufferBgMissThisHour = @"BufferBgMissThisHour";
            public const string BufferBgMissToday = @"BufferBgMissToday";
            public const string BufferLgMissThisHour = @"BufferLgMissThisHour";
            public const string BufferLgMissToday = @"BufferLgMissToday";
            public const string BufferHgMissThisHour = @"BufferHgMissThisHour";
            public const string BufferHgMissToday = @"BufferHgMissToday";

            public const string LoadAverage1 = @"LoadAverage1";
            public const string LoadAverage5 = @"LoadAverage5";
            public const string LoadAverage15 = @"LoadAverage15";
            public const string Allow64BitCounters = @"Allow64BitCounters";

            public const string PreferredIPAddressType = @"PreferredIPAddressType";
            public const string CustomPollerLastStatisticsPoll = @"CustomPollerLastStatisticsPoll";
            public const string CustomPollerLastStatisticsPollSuccess = @"CustomPollerLastStatisticsPollSuccess";
            public const string CortexAssigned = @"CortexAssigned";

            /// <summary>
            /// Defined purely as the complement of IsStatisticsProperty, so any key not in that
            /// list counts as data, including unknown names and null; for example "Caption" and
            /// "TotalMemory" are data, while "CPULoad" and "MemoryUsed" are statistics.
            /// </summary>
            public static bool IsDataProperty(string propertyName)
            {
                return !IsStatisticsProperty(propertyName);
            }

            /// <summary>
            /// Checks the name against a fixed set of per-poll measurements, such as response
            /// times, uptime, CPU, memory, buffer misses and load averages, plus the scheduling
            /// timestamps NextPoll, LastSync and NextRediscovery.
            /// </summary>
            public static bool IsStatisticsProperty(string propertyName)
            {
                // The comparison is ordinal and case-sensitive, so "cpuload" returns false and is
                // then treated as a data property.
                return (propertyName == Property.LastBoot) ||
                       (propertyName == Property.SystemUpTime) ||
                       (propertyName == Property.LastSystemUpTimePollUtc) ||
                       (propertyName == Property.ResponseTime) ||
                       (propertyName == Property.PercentLoss) ||
                       (propertyName == Property.AvgResponseTime) ||
                       (propertyName == Property.MinResponseTime) ||
                       (propertyName == Property.MaxResponseTime) ||
                       (propertyName == Property.NextPoll) ||
                       (propertyName == Property.LastSync) ||
                       (propertyName == Property.NextRediscovery) ||
                       (propertyName == Property.CPUCount) ||
                       (propertyName == Property.CPULoad) ||
                       (propertyName == Property.MemoryUsed) ||
                       (propertyName == Property.PercentMemoryUsed) ||
                       (propertyName == Property.BufferNoMemThisHour) ||
                       (propertyName == Property.BufferNoMemToday) ||
                       (propertyName == Property.BufferSmMissThisHour) ||
                       (propertyName == Property.BufferSmMissToday) ||
                       (propertyName == Property.BufferMdMissThisHour) ||
                       (propertyName == Property.BufferMdMissToday) ||
                       (propertyName == Property.BufferBgMissThisHour) ||
                       (propertyName == Property.BufferBgMissToday) ||
                       (propertyName == Property.BufferLgMissThisHour) ||
                       (propertyName == Property.BufferLgMissToday) ||
                       (propertyName == Property.BufferHgMissThisHour) ||
                       (propertyName == Property.BufferHgMissToday) ||
                       (propertyName == Property.LoadAverage1) ||
                       (propertyName == Property.LoadAverage5) ||
                       (propertyName == Property.LoadAverage15);
            }
        }

        /// <summary>
        /// Creates an empty entity, so every bag property is uninitialized until it is set and
        /// reading one first logs a warning.
        /// </summary>
        public Node()
        {
            _entity = new Entity();
            // Marks the new entity with the same "N" object type that the polling property lists
            // below use.
            _entity.NetObjectType = @"N";
        }

        /// <summary>
        /// Returns the wrapped instance itself, so changes made later through this Node still show
        /// up on the returned entity.
        /// </summary>
        public Entity ToEntity()
        {
            return _entity;
        }

        /// <summary>
        /// Internal so that outside callers go through EntityToNode, which handles a null entity.
        /// </summary>
        internal Node(Entity entity)
        {
            _entity = entity;
        }

        /// <summary>
        /// Returns null for a null entity rather than a Node that would fail on its first property
        /// access.
        /// </summary>
        public static Node EntityToNode(Entity entity)
        {
            Node node = null;

            // Only a non-null entity is wrapped; otherwise the method falls through and returns
            // the initial null.
            if (entity != null)
            {
                node = new Node(entity);
            }

            return node;
        }

        /// <summary>
        /// Swaps the backing entity in place, so anyone holding this Node then sees the new
        /// entity's values.
        /// </summary>
        public void FromEntity(Entity entity)
        {
            // A null argument is ignored and the previous entity is kept, so the node never loses
            // its backing store this way.
            if (entity != null)
            {
                _entity = entity;
            }
        }

        /// <summary>
        /// Compares the stored ObjectSubType text case-insensitively with the name for the
        /// requested kind; for example a stored "snmp" matches NodeSubType.SNMP.
        /// </summary>
        public bool IsOfSubType(NodeSubType subType)
        {
            // ObjectSubType must be set before this runs, because each case calls Equals on the
            // retrieved string instance.
            switch (subType)
            {
                case NodeSubType.ICMP:
                    return ObjectSubType.Equals(@"ICMP", StringComparison.OrdinalIgnoreCase);

                case NodeSubType.SNMP:
                    return ObjectSubType.Equals(@"SNMP", StringComparison.OrdinalIgnoreCase);

                case NodeSubType.WMI:
                    return ObjectSubType.Equals(@"WMI", StringComparison.OrdinalIgnoreCase);

                case NodeSubType.Agent:
                    return ObjectSubType.Equals(@"Agent", StringComparison.OrdinalIgnoreCase);

                case NodeSubType.None:
                    return ObjectSubType.Equals(@"None", StringComparison.OrdinalIgnoreCase);
            }
            // Reached for any enum value without a case, and such values never match.
            return false;
        }

        /// <summary>
        /// Returns Node Caption that has a fallback logic: Caption > SysName > DNS > IP address.
        /// </summary>
        public string NodeCaption()
        {
            // Each fallback is taken when the current value is null or empty. For example, with
            // Caption "" and SysName null but DNS "core1", the result is "core1".
            var caption = Caption;
            if (string.IsNullOrEmpty(caption))
            {
                caption = SysName;
                if (string.IsNullOrEmpty(caption))
                {
                    caption = DNS;
                    if (string.IsNullOrEmpty(caption))
                    {
                        // The last fallback is returned unchecked, so the result can still be null
                        // or empty when all four sources are blank.
                        caption = IPAddress;
                    }
                }
            }

            return caption;
        }

        /// <summary>
        /// Maps to the entity's own Id member rather than a property-bag entry, so it never logs
        /// the uninitialized warning.
        /// </summary>
        public int ID
        {
            get { return _entity.Id; }
            set { _entity.Id = value; }
        }

        /// <summary>
        /// Stored under the key "IP_Address", not "IPAddress".
        /// </summary>
        public string IPAddress
        {
            get => GetPropertyValue<string>(Property.IPAddress);
            set => _entity.SetPropertyValue(Property.IPAddress, value);
        }

        public bool IsDynamicIP
        {
            get => GetPropertyValue<bool>(Property.DynamicIP);
            set => _entity.SetPropertyValue(Property.DynamicIP, value);
        }

        public int AgentPort
        {
            get => GetPropertyValue<int>(Property.AgentPort);
            set => _entity.SetPropertyValue(Property.AgentPort, value);
        }

        public int PollInterval
        {
            get => GetPropertyValue<int>(Property.PollInterval);
            set => _entity.SetPropertyValue(Property.PollInterval, value);
        }

        /// <summary>
        /// The false argument makes use of this property a compiler warning rather than an error.
        /// </summary>
        [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
        public int TopologyPollInterval
        {
            // Falls back to 30 when the key is missing, while still logging the uninitialized
            // warning.
            get => GetPropertyValue<int>(Property.TopologyPollInterval, 30);
            set => _entity.SetPropertyValue(Property.TopologyPollInterval, value);
        }

        public int StatCollection
        {
            get => GetPropertyValue<int>(Property.StatCollection);
            set => _entity.SetPropertyValue(Property.StatCollection, value);
        }

        public int RediscoveryInterval
        {
            get => GetPropertyValue<int>(Property.RediscoveryInterval);
            set => _entity.SetPropertyValue(Property.RediscoveryInterval, value);
        }

        public string Caption
        {
            get => GetPropertyValue<string>(Property.Caption);
            set => _entity.SetPropertyValue(Property.Caption, value);
        }

        public string Vendor
        {
            get => GetPropertyValue<string>(Property.Vendor);
            set => _entity.SetPropertyValue(Property.Vendor, value);
        }

        public string Description
        {
            get => GetPropertyValue<string>(Property.Description);
            set => _entity.SetPropertyValue(Property.Description, value);
        }

        public string MachineType
        {
            get => GetPropertyValue<string>(Property.MachineType);
            set => _entity.SetPropertyValue(Property.MachineType, value);
        }

        /// <summary>
        /// Nullable so that a stored null can be read back.
        /// </summary>
        public bool? IsServer
        {
            get => GetPropertyValue<bool?>(Property.IsServer);
            set => _entity.SetPropertyValue(Property.IsServer, value);
        }

        /// <summary>
        /// Nullable like IsServer, so a missing category can be told apart from category 0 if the
        /// entity stores null.
        /// </summary>
        public int? Category
        {
            get => GetPropertyValue<int?>(Property.Category);
            set => _entity.SetPropertyValue(Property.Category, value);
        }

        public string VendorIcon
        {
            get => GetPropertyValue<string>(Property.VendorIcon);
            set => _entity.SetPropertyValue(Property.VendorIcon, value);
        }

        public string Location
        {
            get => GetPropertyValue<string>(Property.Location);
            set => _entity.SetPropertyValue(Property.Location, value);
        }

        public string Contact
        {
            get => GetPropertyValue<string>(Property.Contact);
            set => _entity.SetPropertyValue(Property.Contact, value);
        }

        public string IOSImage
        {
            get => GetPropertyValue<string>(Property.IOSImage);
            set => _entity.SetPropertyValue(Property.IOSImage, value);
        }

        public string IOSVersion
        {
            get => GetPropertyValue<string>(Property.IOSVersion);
            set => _entity.SetPropertyValue(Property.IOSVersion, value);
        }

        public float SystemUpTime
        {
            get => GetPropertyValue<float>(Property.SystemUpTime);
            set => _entity.SetPropertyValue(Property.SystemUpTime, value);
        }

        public DateTime LastBoot
        {
            get => GetPropertyValue<DateTime>(Property.LastBoot);
            set => _entity.SetPropertyValue(Property.LastBoot, value);
        }

        public string SystemObjectID
        {
            get => GetPropertyValue<string>(Property.SysObjectID);
            set => _entity.SetPropertyValue(Property.SysObjectID, value);
        }

        public string SysName
        {
            get => GetPropertyValue<string>(Property.SysName);
            set => _entity.SetPropertyValue(Property.SysName, value);
        }

        public string DNS
        {
            get => GetPropertyValue<string>(Property.DNS);
            set => _entity.SetPropertyValue(Property.DNS, value);
        }

        public bool UnManaged
        {
            get => GetPropertyValue<bool>(Property.UnManaged);
            set => _entity.SetPropertyValue(Property.UnManaged, value);
        }

        public DateTime UnManageFrom
        {
            get => GetPropertyValue<DateTime>(Property.UnManageFrom);
            set => _entity.SetPropertyValue(Property.UnManageFrom, value);
        }

        public DateTime UnManageUntil
        {
            get => GetPropertyValue<DateTime>(Property.UnManageUntil);
            set => _entity.SetPropertyValue(Property.UnManageUntil, value);
        }

        public bool External
        {
            get => GetPropertyValue<bool>(Property.External);
            set => _entity.SetPropertyValue(Property.External, value);
        }

        public bool CustomStatus
        {
            get => GetPropertyValue<bool>(Property.CustomStatus);
            set => _entity.SetPropertyValue(Property.CustomStatus, value);
        }

        /// <summary>
        /// Kept in the property bag as an int and cast to and from NodeStatus on each access,
        /// unlike Status below.
        /// </summary>
        public NodeStatus PolledStatus
        {
            get => (NodeStatus)GetPropertyValue<int>(Property.PolledStatus);
            set => _entity.SetPropertyValue(Property.PolledStatus, (int)value);
        }

        /// <summary>
        /// Uses the entity's dedicated Status member, so it is not read through GetPropertyValue
        /// and logs no warning when unset.
        /// </summary>
        public NodeStatus Status
        {
            get => (NodeStatus)_entity.Status;
            set => _entity.Status = (int)value;
        }

        public string StatusLED
        {
            // A missing or null value becomes an empty string, so callers can use the result
            // without a null check.
            get => GetPropertyValue<string>(Property.StatusLED) ?? string.Empty;
            set => _entity.SetPropertyValue(Property.StatusLED, value);
        }

        public int ResponseTime
        {
            get => GetPropertyValue<int>(Property.ResponseTime);
            set => _entity.SetPropertyValue(Property.ResponseTime, value);
        }

        public float PercentLoss
        {
            get => GetPropertyValue<float>(Property.PercentLoss);
            set => _entity.SetPropertyValue(Property.PercentLoss, value);
        }

        public int AvgResponseTime
        {
            get => GetPropertyValue<int>(Property.AvgResponseTime);
            set => _entity.SetPropertyValue(Property.AvgResponseTime, value);
        }

        public int MinResponseTime
        {
            get => GetPropertyValue<int>(Property.MinResponseTime);
            set => _entity.SetPropertyValue(Property.MinResponseTime, value);
        }

        public int MaxResponseTime
        {
            get => GetPropertyValue<int>(Property.MaxResponseTime);
            set => _entity.SetPropertyValue(Property.MaxResponseTime, value);
        }

        public DateTime NextRediscovery
        {
            get => GetPropertyValue<DateTime>(Property.NextRediscovery);
            set => _entity.SetPropertyValue(Property.NextRediscovery, value);
        }

        public DateTime LastSync
        {
            get => GetPropertyValue<DateTime>(Property.LastSync);
            set => _entity.SetPropertyValue(Property.LastSync, value);
        }

        public DateTime NextPoll
        {
            get => GetPropertyValue<DateTime>(Property.NextPoll);
            set => _entity.SetPropertyValue(Property.NextPoll, value);
        }

        /// <summary>
        /// Stored as an int; CreateROSnmpCredentials branches on this value.
        /// </summary>
        public SNMPVersion SNMPVersion
        {
            get => (SNMPVersion)GetPropertyValue<int>(Property.SNMPVersion);
            set => _entity.SetPropertyValue(Property.SNMPVersion, (int)value);
        }

        public string ObjectSubType
        {
            get => GetPropertyValue<string>(Property.ObjectSubType);
            set => _entity.SetPropertyValue(Property.ObjectSubType, value);
        }

        public string EntityType
        {
            get => GetPropertyValue<string>(Property.EntityType);
            set => _entity.SetPropertyValue(Property.EntityType, value);
        }

        public DateTime LastSystemUpTimePollUtc
        {
            get => GetPropertyValue<DateTime>(Property.LastSystemUpTimePollUtc);
            set => _entity.SetPropertyValue(Property.LastSystemUpTimePollUtc, value);
        }

        public int CPUCount
        {
            get => GetPropertyValue<int>(Property.CPUCount);
            set => _entity.SetPropertyValue(Property.CPUCount, value);
        }

        public int CPULoad
        {
            get => GetPropertyValue<int>(Property.CPULoad);
            set => _entity.SetPropertyValue(Property.CPULoad, value);
        }

        public double TotalMemory
        {
            get => GetPropertyValue<double>(Property.TotalMemory);
            set => _entity.SetPropertyValue(Property.TotalMemory, value);
        }

        public double MemoryUsed
        {
            get => GetPropertyValue<double>(Property.MemoryUsed);
            set => _entity.SetPropertyValue(Property.MemoryUsed, value);
        }

        public int PercentMemoryUsed
        {
            get => GetPropertyValue<int>(Property.PercentMemoryUsed);
            set => _entity.SetPropertyValue(Property.PercentMemoryUsed, value);
        }

        public double BufferNoMemThisHour
        {
            get => GetPropertyValue<double>(Property.BufferNoMemThisHour);
            set => _entity.SetPropertyValue(Property.BufferNoMemThisHour, value);
        }

        public double BufferNoMemToday
        {
            get => GetPropertyValue<double>(Property.BufferNoMemToday);
            set => _entity.SetPropertyValue(Property.BufferNoMemToday, value);
        }

        public double BufferSmMissThisHour
        {
            get => GetPropertyValue<double>(Property.BufferSmMissThisHour);
            set => _entity.SetPropertyValue(Property.BufferSmMissThisHour, value);
        }

        public double BufferSmMissToday
        {
            get => GetPropertyValue<double>(Property.BufferSmMissToday);
            set => _entity.SetPropertyValue(Property.BufferSmMissToday, value);
        }

        public double BufferMdMissThisHour
        {
            get => GetPropertyValue<double>(Property.BufferMdMissThisHour);
            set => _entity.SetPropertyValue(Property.BufferMdMissThisHour, value);
        }

        public double BufferMdMissToday
        {
            get => GetPropertyValue<double>(Property.BufferMdMissToday);
            set => _entity.SetPropertyValue(Property.BufferMdMissToday, value);
        }

        public double BufferBgMissThisHour
        {
            get => GetPropertyValue<double>(Property.BufferBgMissThisHour);
            set => _entity.SetPropertyValue(Property.BufferBgMissThisHour, value);
        }

        public double BufferBgMissToday
        {
            get => GetPropertyValue<double>(Property.BufferBgMissToday);
            set => _entity.SetPropertyValue(Property.BufferBgMissToday, value);
        }

        public double BufferLgMissThisHour
        {
            get => GetPropertyValue<double>(Property.BufferLgMissThisHour);
            set => _entity.SetPropertyValue(Property.BufferLgMissThisHour, value);
        }

        public double BufferLgMissToday
        {
            get => GetPropertyValue<double>(Property.BufferLgMissToday);
            set => _entity.SetPropertyValue(Property.BufferLgMissToday, value);
        }

        public double BufferHgMissThisHour
        {
            get => GetPropertyValue<double>(Property.BufferHgMissThisHour);
            set => _entity.SetPropertyValue(Property.BufferHgMissThisHour, value);
        }

        public double BufferHgMissToday
        {
            get => GetPropertyValue<double>(Property.BufferHgMissToday);
            set => _entity.SetPropertyValue(Property.BufferHgMissToday, value);
        }

        public double LoadAverage1
        {
            get => GetPropertyValue<double>(Property.LoadAverage1);
            set => _entity.SetPropertyValue(Property.LoadAverage1, value);
        }

        public double LoadAverage5
        {
            get => GetPropertyValue<double>(Property.LoadAverage5);
            set => _entity.SetPropertyValue(Property.LoadAverage5, value);
        }

        public double LoadAverage15
        {
            get => GetPropertyValue<double>(Property.LoadAverage15);
            set => _entity.SetPropertyValue(Property.LoadAverage15, value);
        }

        public bool Allow64BitCounters
        {
            get => GetPropertyValue<bool>(Property.Allow64BitCounters);
            set => _entity.SetPropertyValue(Property.Allow64BitCounters, value);
        }

        public int PreferredIPAddressType
        {
            // Returns 4 when the key has never been set, after logging the warning.
            get => GetPropertyValue<int>(Property.PreferredIPAddressType, 4);
            set => _entity.SetPropertyValue(Property.PreferredIPAddressType, value);
        }

        public bool CortexAssigned
        {
            // The explicit false default matches what the single-argument overload would return
            // for bool, but it goes through the overload that returns the default directly on a
            // miss.
            get => GetPropertyValue<bool>(Property.CortexAssigned, false);
            set => _entity.SetPropertyValue(Property.CortexAssigned, value);
        }

        #region snmp credentials

        /// <summary>
        /// Read-only community string; it is the only value copied into the non-v3 credentials
        /// built by CreateROSnmpCredentials.
        /// </summary>
        public string Community
        {
            get => GetPropertyValue<string>(Property.Community);
            set => _entity.SetPropertyValue(Property.Community, value);
        }

        /// <summary>
        /// Enum stored as an int in the bag, like SNMPv3PrivacyType below; the getter casts
        /// whatever int is stored, without checking it against the enum.
        /// </summary>
        public SNMPv3AuthType SNMPv3AuthType
        {
            get => (SNMPv3AuthType)GetPropertyValue<int>(Property.SNMPv3AuthType);
            set => _entity.SetPropertyValue(Property.SNMPv3AuthType, (int)value);
        }

        public SNMPv3PrivacyType SNMPv3PrivacyType
        {
            get => (SNMPv3PrivacyType)GetPropertyValue<int>(Property.SNMPv3PrivacyType);
            set => _entity.SetPropertyValue(Property.SNMPv3PrivacyType, (int)value);
        }

        public string RWCommunity
        {
            get => GetPropertyValue<string>(Property.RWCommunity);
            set => _entity.SetPropertyValue(Property.RWCommunity, value);
        }

        /// <summary>
        /// Copied into PrivacyKeyIsPassword by CreateROSnmpCredentials, alongside the SNMPv3PrivKey
        /// value it qualifies.
        /// </summary>
        public bool SNMPv3PrivKeyIsPwd
        {
            get => GetPropertyValue<bool>(Property.SNMPv3PrivKeyIsPwd);
            set => _entity.SetPropertyValue(Property.SNMPv3PrivKeyIsPwd, value);
        }

        public bool SNMPv3AuthKeyIsPwd
        {
            get => GetPropertyValue<bool>(Property.SNMPv3AuthKeyIsPwd);
            set => _entity.SetPropertyValue(Property.SNMPv3AuthKeyIsPwd, value);
        }

        public string SNMPv3PrivKey
        {
            get => GetPropertyValue<string>(Property.SNMPv3PrivKey);
            set => _entity.SetPropertyValue(Property.SNMPv3PrivKey, value);
        }

        public string SNMPv3AuthKey
        {
            get => GetPropertyValue<string>(Property.SNMPv3AuthKey);
            set => _entity.SetPropertyValue(Property.SNMPv3AuthKey, value);
        }

        public string SNMPv3Username
        {
            get => GetPropertyValue<string>(Property.SNMPv3Username);
            set => _entity.SetPropertyValue(Property.SNMPv3Username, value);
        }

        public string SNMPv3Context
        {
            get => GetPropertyValue<string>(Property.SNMPv3Context);
            set => _entity.SetPropertyValue(Property.SNMPv3Context, value);
        }

        #endregion snmp credentials

        #region Wmi Credentials

        /// <summary>
        /// The C# name is spelled "Credential", but the key it uses keeps the stored spelling
        /// "WmiSharedCrednetialID".
        /// </summary>
        public int WmiSharedCredentialID
        {
            get => GetPropertyValue<int>(Property.WmiSharedCrednetialID);
            set => _entity.SetPropertyValue(Property.WmiSharedCrednetialID, value);
        }

        /// <summary>
        /// CreateWmiCredentials uses a non-empty value here to decide whether real credentials
        /// exist.
        /// </summary>
        public string WmiUserName
        {
            get => GetPropertyValue<string>(Property.WmiSharedCrednetialUsername);
            set => _entity.SetPropertyValue(Property.WmiSharedCrednetialUsername, value);
        }

        public string WmiPassword
        {
            get => GetPropertyValue<string>(Property.WmiSharedCrednetialPassword);
            set => _entity.SetPropertyValue(Property.WmiSharedCrednetialPassword, value);
        }

        #endregion Wmi Credentials

        #region Agent Credentials

        /// <summary>
        /// Reads the entity's AgentAddress member directly, which is why the polling property lists
        /// name "AgentAddress" as a literal instead of a Property constant.
        /// </summary>
        public string AgentAddress
        {
            get => _entity.AgentAddress;
            set => _entity.AgentAddress = value;
        }

        #endregion Agent Credentials

        #region Polling tags

        /// <summary>
        /// The setter is internal, so code outside this assembly can change the list's contents but
        /// cannot replace the list.
        /// </summary>
        public List<PollingTag> UnlicensedPollingTags
        {
            get => _entity.UnlicensedPollingTags;
            internal set => _entity.UnlicensedPollingTags = value;
        }

        #endregion

        /// <summary>
        /// Used by almost every getter. On a missing key it logs a warning and still returns
        /// whatever value the entity's lookup placed in the out parameter.
        /// </summary>
        public T GetPropertyValue<T>(string propertyName)
        {
            T value;
            // The warning fires on every read of an unset key, so callers that probe optional
            // values should check IsInitialized first to keep the log quiet.
            if (!_entity.TryGetPropertyValue(propertyName, out value))
            {
                _log.WarnFormat(@"Tried to get property that hasn't been initialized: {0}", propertyName);
            }

            return value;
        }

        /// <summary>
        /// Same lookup and warning as the overload above, but on a miss it returns the caller's
        /// default instead of the lookup's out value.
        /// </summary>
        public T GetPropertyValue<T>(string propertyName, T defaultValue)
        {
            if (!_entity.TryGetPropertyValue(propertyName, out T value))
            {
                _log.WarnFormat(@"Tried to get property that hasn't been initialized: {0}", propertyName);
                // The warning is logged even though a default is supplied, so a defaulted read of
                // an unset key still appears in the log.
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Builds read-only SNMP credentials from the node's own bag values, and needs every key
        /// listed by GetSnmpPollingProperties to be loaded so that none of the reads log warnings.
        /// </summary>
        public SnmpCredentials CreateROSnmpCredentials()
        {
            // Only an exact SNMP3 value selects the v3 branch; any other stored version, including
            // an unset one, produces community-based credentials.
            if (SNMPVersion == SNMPVersion.SNMP3)
            {
                return new SnmpCredentialsV3
                {
                    Context = SNMPv3Context,
                    UserName = SNMPv3Username,
                    AuthenticationType = SNMPv3AuthType,
                    AuthenticationPassword = SNMPv3AuthKey,
                    AuthenticationKeyIsPassword = SNMPv3AuthKeyIsPwd,
                    PrivacyType = SNMPv3PrivacyType,
                    PrivacyPassword = SNMPv3PrivKey,
                    PrivacyKeyIsPassword = SNMPv3PrivKeyIsPwd
                };
            }
            else
            {
                // Only Community is copied here; RWCommunity and all v3 fields are ignored on this
                // path.
                return new SnmpCredentialsV2
                {
                    Community = Community
                };
            }
        }

        /// <summary>
        /// Returns a populated credential only when a WMI user name is stored; otherwise it returns
        /// an empty credential object rather than null, so callers get no null to check.
        /// </summary>
        public UsernamePasswordCredential CreateWmiCredentials()
        {
            // The decision rests on the user name alone, so a stored password with a null or empty
            // user name still takes the fallback path.
            if (!string.IsNullOrEmpty(WmiUserName))
            {
                // The guard skips building the format arguments when debug logging is off. The
                // message includes the credential ID and user name but not the password.
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat(@"CreateWmiCredentials SharedCredentialID:{0},Node:{1} WmiUserName:{2}",
                        WmiSharedCredentialID, ID, WmiUserName);
                }

                // Name and Description are set to empty strings because the node bag holds only
                // the ID, user name and password.
                return new UsernamePasswordCredential
                {
                    ID = WmiSharedCredentialID,
                    Description = string.Empty,
                    Name = string.Empty,
                    Username = WmiUserName,
                    Password = WmiPassword
                };
            }

            // Logged at warning level on each call for a node without a user name, then a
            // default-constructed credential is returned.
            _log.WarnFormat(@"CreateWmiCredentials No Shared Credential available for Node:{0}", ID);
            return new UsernamePasswordCredential();
        }

        /// <summary>
        /// Lets callers check for a key without triggering the warning that GetPropertyValue logs
        /// for missing properties.
        /// </summary>
        public bool IsInitialized(string propertyName)
        {
            return _entity.ExistsProperty(propertyName);
        }

        /// <summary>
        /// Return the list of node polling properties
        /// that are used by SNMP pollers
        /// </summary>
        /// <returns></returns>
        public static List<PollingProperty> GetSnmpPollingProperties()
        {
            // Builds a new list on each call. The keys cover IPAddress and AgentPort plus every
            // bag value that CreateROSnmpCredentials reads, each tagged with the same "N" object
            // type the constructor assigns.
            return new List<PollingProperty>
            {
                new PollingProperty("N", Node.Property.IPAddress),
                new PollingProperty("N", Node.Property.Community),
                new PollingProperty("N", Node.Property.SNMPVersion),
                new PollingProperty("N", Node.Property.AgentPort),
                new PollingProperty("N", Node.Property.SNMPv3AuthType),
                new PollingProperty("N", Node.Property.SNMPv3PrivacyType),
                new PollingProperty("N", Node.Property.SNMPv3PrivKeyIsPwd),
                new PollingProperty("N", Node.Property.SNMPv3AuthKeyIsPwd),
                new PollingProperty("N", Node.Property.SNMPv3PrivKey),
                // ReSharper disable once StringLiteralTypo
                new PollingProperty("N", Node.Property.SNMPv3AuthKey),
                new PollingProperty("N", Node.Property.SNMPv3Username),
                new PollingProperty("N", Node.Property.SNMPv3Context)
            };
        }


       /// <summary>
        /// Return the list of properties usefull for winmgmt to get connnection parameters.
        /// </summary>
        /// <returns></returns>
        public static List<PollingProperty> GetWmiPollingProperties()
        {
            // Covers the three values CreateWmiCredentials reads, ObjectSubType for IsOfSubType,
            // and the address. "AgentAddress" is a literal because the AgentAddress property reads
            // an entity member rather than a Property key.
            return new List<PollingProperty>
            {
                new PollingProperty("N", Node.Property.IPAddress),
                new PollingProperty("N", Node.Property.WmiSharedCrednetialID),
                new PollingProperty("N", Node.Property.WmiSharedCrednetialPassword),
                new PollingProperty("N", Node.Property.WmiSharedCrednetialUsername),
                new PollingProperty("N", Node.Property.ObjectSubType),
                new PollingProperty("N", "AgentAddress")
            };
        }

        /// <summary>
        /// Return the list of properties usefull for LinuxAgentWmi image library to get connnection parameters.
        /// </summary>
        /// <returns></returns>
        public static List<PollingProperty> GetLinuxAgentPollingProperties()
        {
            // Returns a single-entry list built fresh on each call, with the agent address as the
            // only connection value requested for this path.
            return new List<PollingProperty>
            {
                new PollingProperty("N", "AgentAddress")
            };
        }
    }
}
