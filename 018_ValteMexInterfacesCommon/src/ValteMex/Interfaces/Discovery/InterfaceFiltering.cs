/*
 * Groups, filters, pages and selects discovered network interfaces for a selection screen. Each
 * interface is wrapped in DiscoveredInterfaceWithUniqueID, which gives it a per-process numeric ID
 * and forwards every other member to the wrapped interface. GroupBy splits the wrappers into Group
 * objects by type, node, alias, VLAN or port type. GetGroups and GetInterfaces turn those groups
 * into page-sized objects built from plain properties (GroupUI, ChunkUI, InterfaceUI). The Select*
 * methods and ReselectInterfaces change IsSelected on the wrappers and return counts or per-group
 * deltas, so the caller can update its totals without regrouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resources = ValteMex.Interfaces.Discovery.Strings.Resources;
using ValteMex.Logging;
using System.Globalization;
using ValteMex.Interfaces.Common.Models.Discovery;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Interfaces.Discovery.Expressions;
using ValteMex.Interfaces.Common.Enums;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Interfaces.Discovery
{
	/// <summary>
	/// Holds only static members plus nested types; all selection state lives in the IsSelected
	/// flags of the wrapped interfaces, and these methods read and change those flags.
	/// </summary>
	public class InterfaceFiltering
    {
        /// <summary>
        /// Wraps an IDiscoveredInterface, adding a lazily assigned UniqueID, a ProfileID and a
        /// settable NodeName; every other member reads or writes the wrapped object.
        /// </summary>
        public class DiscoveredInterfaceWithUniqueID : IDiscoveredInterface, IDiscoveredObjectWithIcon
        {
            /// <summary>
            /// The wrapped interface; every forwarding member reads it, so a null here fails on
            /// first access.
            /// </summary>
            IDiscoveredInterface iface;
            /// <summary>
            /// Zero means "not yet numbered": the first read takes the next value of the shared
            /// static counter, and later reads return that same value.
            /// </summary>
            public int UniqueID
            {
                get
                {
                    // Only the first read increments the counter, so wrappers are numbered in the
                    // order their ID is first read, not the order they were created.
                    if (this.uniqueID == 0)
                        this.uniqueID = InterfaceFiltering.DiscoveredInterfaceWithUniqueID.globalID++;
                    return this.uniqueID;
                }
            }
            private int uniqueID;
            public int ProfileID { get; private set; }
            public string NodeName { get; set; }
            /// <summary>
            /// Shared by all wrappers and starts at 1, so an assigned UniqueID is never 0.
            /// </summary>
            private static int globalID = 1;
            /// <summary>
            /// Resets only the counter. Wrappers that already hold an ID keep it, so IDs are
            /// distinct only among wrappers numbered since the last Init.
            /// </summary>
            public static void Init()
            {
                DiscoveredInterfaceWithUniqueID.globalID = 1;
            }
            public DiscoveredInterfaceWithUniqueID(IDiscoveredInterface i, int profileID, string nodeName)
            {
                this.iface = i;
                this.ProfileID = profileID;
                this.NodeName = nodeName;
            }
            /// <summary>
            /// ProfileID stays 0 here. NodeName comes from the parent's display name, so i.Parent
            /// must be set.
            /// </summary>
            internal DiscoveredInterfaceWithUniqueID(DiscoveredInterface i)
            {
                this.iface = i;
                this.NodeName = i.Parent.DisplayName;
            }
            public string InterfaceName
            {
                get { return this.iface.InterfaceName; }
            }
            public string IfName
            {
                get { return this.iface.IfName; }
            }
            public string InterfaceAlias
            {
                get { return this.iface.InterfaceAlias; }
            }
            public string IconName
            {
                get { return this.iface.IconName; }
                
            }
            public int AdminStatus
            {
                get { return this.iface.AdminStatus; }
                
            }
            public int OperStatus
            {
                get { return this.iface.OperStatus; }
                
            }
            public string ObjectSubType
            {
                get { return this.iface.ObjectSubType; }
            }
            public int InterfaceSubType
            {
                get { return this.iface.InterfaceSubType; }
            }
            public int InterfaceType
            {
                get { return this.iface.InterfaceType; }
            }
            public string InterfaceTypeDescription
            {
                get { return this.iface.InterfaceTypeDescription; }
            }
            public VlanPortType[] PortType
            {
                get { return this.iface.PortType; }
            }
            public bool? Virtual
            {
                get { return this.iface.Virtual; }
            }
            public List<DiscoveredVLAN> VLANs
            {
                get { return this.iface.VLANs; }
            }
            /// <summary>
            /// The setter writes through to the wrapped interface, so every selection change made
            /// in this class lands on the underlying discovered object.
            /// </summary>
            public bool IsSelected
            {
                get { return this.iface.IsSelected; }
                set { this.iface.IsSelected = value; }
            }
            public string Icon
            {
                get { return this.iface.Icon; }
                
            }
            public int DiscoveredInterfaceID
            {
                get { return this.iface.DiscoveredInterfaceID; }
            }
            public int DiscoveredNodeID
            {
                get { return this.iface.DiscoveredNodeID; }
            }
            public string DisplayName
            {
                get { return this.iface.DisplayName; }
            }
            public bool IsChildOf(ValteMex.Orion.Core.Models.Interfaces.IDiscoveredObject parent)
            {
                return this.iface.IsChildOf(parent);
            }
            public bool IsListedAsResource
            {
                get { return this.iface.IsListedAsResource; }
            }
            public bool IsRootObject
            {
                get { return this.iface.IsRootObject; }
            }

        }

        /// <summary>
        /// A flat view of one wrapper for display. ID is the wrapper's UniqueID, which
        /// SelectInterface later uses to find it again.
        /// </summary>
        public class InterfaceUI
        {
            public int ID { get; set; }
            public string Icon { get; set; }
            public string Descr { get; set; }
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Node { get; set; }
            public string Type { get; set; }
            public string Prot { get; set; }
            public string Virt { get; set; }
            public string Vlans { get; set; }
            public string Port { get; set; }
            public bool Selected { get; set; }
            public InterfaceUI(DiscoveredInterfaceWithUniqueID i, string portType = null)
            {
                this.ID = i.UniqueID;
                this.Icon = i.IconName;
                this.Descr = i.InterfaceName;
                this.Name = i.IfName;
                this.Alias = i.InterfaceAlias;
                this.Node = i.NodeName;
                this.Type = i.InterfaceTypeDescription;
                this.Prot = i.ObjectSubType;
                // Three-way text: empty when virtualness is unknown, otherwise one of two resource
                // strings for true and false.
                this.Virt = !i.Virtual.HasValue ? string.Empty : i.Virtual.Value ? Resources.INTERFACESFILTERING_MZ0_47 : Resources.INTERFACESFILTERING_MZ0_46;
                // Without a port-type group, every VLAN ID and every non-empty port-type
                // description is listed. Unknown port types have an empty description and are
                // skipped.
                if (portType == null)
                {
                    // For example, VLANs 10 and 20 give "10, 20"; an empty VLAN list gives an
                    // empty string.
                    this.Vlans = string.Join<int>(", ", from p in i.VLANs select p.ID);
                    this.Port = string.Join(", ", from p in i.PortType
                                                  let v = InterfaceFiltering.GetPortTypeDescription(p)
                                                  where !string.IsNullOrEmpty(v)
                                                  select v);
                }
                else
                {
                    // Here portType is a group ID, not a description. Only VLANs whose port-type
                    // description hashes to that same group ID are kept, so a row shown inside the
                    // Trunk group lists only its trunk VLANs.
                    var vlans = from p in i.VLANs
                                where InterfaceFiltering.GroupNameToID(InterfaceFiltering.GetPortTypeDescription(p.PortType)) == portType
                                select p;
                    // The query is lazy and runs again for Any, the join and First. When nothing
                    // matches, the assignment below sets both Vlans and Port to empty.
                    if (vlans.Any())
                    {
                        this.Vlans = string.Join<int>(", ", from p in vlans select p.ID);
                        this.Port = InterfaceFiltering.GetPortTypeDescription(vlans.First().PortType);
                    }
                    else
                        this.Vlans = Port = string.Empty;
                }
                this.Selected = i.IsSelected;
            }
        }

        /// <summary>
        /// One page of a group. Index is the raw position to pass back as the next offset. Left is
        /// how many visible interfaces remain after that position.
        /// </summary>
        public class ChunkUI
        {
            public int Index { get; set; }
            public int Left { get; set; }
            public IEnumerable<InterfaceUI> Interfaces { get; set; }
            public ChunkUI(int index, int left, IEnumerable<InterfaceUI> interfaces)
            {
                this.Index = index;
                this.Left = left;
                this.Interfaces = interfaces;
            }
        }

        /// <summary>
        /// Selected and Available are counts. In the result of SelectGroup, Selected is instead a
        /// signed change and Available is 0.
        /// </summary>
        public class GroupUI
        {
            public string ID { get; set; }
            public string Icon { get; set; }
            public string Name { get; set; }
            public int Selected { get; set; }
            public int Available { get; set; }
            public GroupUI(string id, string icon, string name, int selected, int available)
            {
                this.ID = id;
                this.Icon = icon;
                this.Name = name;
                this.Selected = selected;
                this.Available = available;
            }
        }

        /// <summary>
        /// Totals over the full interface list after a selection change.
        /// </summary>
        public class GlobalInfo
        {
            public int Selected { get; set; }
            public int Available { get; set; }
        }

        /// <summary>
        /// Returned by SelectInterface when the changed interface also belongs to other groups;
        /// Groups holds those groups' IDs.
        /// </summary>
        public class InterfaceInfo
        {
            public int ID { get; set; }
            public bool Select { get; set; }
            public List<string> Groups { get; set; }
        }

        /// <summary>
        /// The signed change in selected count for one group ID.
        /// </summary>
        public class GroupIncrement
        {
            public string ID { get; set; }
            public int Selected { get; set; }
        }

        /// <summary>
        /// Result of SelectVLANGroup: the IDs of interfaces that belong to several groups and
        /// changed, plus the per-group count changes.
        /// </summary>
        public class VLANGroupUI
        {
            public bool Select { get; set; }
            public List<int> Interfaces { get; set; }
            public List<InterfaceFiltering.GroupIncrement> Groups { get; set; }
        }

        public class Settings
        {
            public bool ShowVLANs { get; set; }
            public bool ShowProtocols { get; set; }
        }
        /// <summary>
        /// A named set of wrappers. ID is derived from the name, so groups rebuilt from the same
        /// data get the same ID within one process.
        /// </summary>
        public class Group
        {
            public string ID { get; private set; }
            public string Icon { get; set; }
            public string Name { get; set; }
            public IEnumerable<DiscoveredInterfaceWithUniqueID> Interfaces { get; set; }
            /// <summary>
            /// The additionalKey goes in front of the name before hashing. GroupBy uses it for
            /// "type" groups, so the numeric interface type becomes part of the ID.
            /// </summary>
            public Group(string name, IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, string additionalKey = "")
            {
                this.ID = InterfaceFiltering.GroupNameToID(additionalKey + name);
                this.Name = name;
                this.Icon = String.Empty;
                this.Interfaces = interfaces;
            }
        }
        /// <summary>
        /// One filter condition from the caller: the property name, the operator name and the raw
        /// value, which is still URL-encoded.
        /// </summary>
        public class Expression
        {
            public string Prop { get; set; }
            public string Op { get; set; }
            public string Val { get; set; }
        }        
        static readonly Log log = new Log();

        /// <summary>
        /// The name used for groups whose key is missing: no VLANs, no port types, or an empty
        /// alias or type description.
        /// </summary>
        static readonly string EMPTY = Resources.INTERFACESFILTERING_MZ0_60;
        /// <summary>
        /// Maps null and empty names to EMPTY so such interfaces share one visibly named group.
        /// </summary>
        static string CheckGroupName(string name)
        {
            return string.IsNullOrEmpty(name) ? EMPTY : name;
        }

        /// <summary>
        /// Produces "g_" plus the invariant decimal hash of the name, with the minus sign replaced
        /// by 'm'. For example, a hash of -123 gives "g_m123". The result holds only letters,
        /// digits and underscore. Every group ID comparison in this class goes through this method.
        /// </summary>
        static string GroupNameToID(string name)
        {
            return "g_" + name.GetHashCode().ToString(CultureInfo.InvariantCulture).Replace('-', 'm');
        }
        /// <summary>
        /// Only Access and Trunk have a description. Every other port type maps to the empty
        /// string, which callers either skip or use as a key.
        /// </summary>
        static string GetPortTypeDescription(VlanPortType portType)
        {
            switch (portType)
            {
                case VlanPortType.Access:
                    return Resources.INTERFACESFILTERING_MZ0_44;
                case VlanPortType.Trunk:
                    return Resources.INTERFACESFILTERING_MZ0_43;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Built eagerly when called, but the returned Group sequence is projected lazily, so each
        /// enumeration creates new Group objects over the same lists.
        /// </summary>
        static IEnumerable<Group> GroupByVLANs(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces)
        {
            var groups = new Dictionary<string, List<DiscoveredInterfaceWithUniqueID>>();
            foreach (var i in interfaces)
            {
                // An interface with a null or empty VLAN list goes into the single EMPTY group.
                if (i.VLANs == null || i.VLANs.Count == 0)
                {
                    if (!groups.ContainsKey(EMPTY))
                        groups[EMPTY] = new List<DiscoveredInterfaceWithUniqueID>();
                    groups[EMPTY].Add(i);
                }
                else
                {
                    // An interface in several VLANs is added to each VLAN's group, so group counts
                    // can add up to more than the number of interfaces. SelectInterface and
                    // SelectVLANGroup rely on this to report changes to the other groups.
                    i.VLANs.ForEach(vlan =>
                    {
                        string key = vlan.ID.ToString(CultureInfo.InvariantCulture);
                        if (!groups.ContainsKey(key))
                            groups[key] = new List<DiscoveredInterfaceWithUniqueID>();
                        groups[key].Add(i);
                    });
                }
            }
            // Group names are VLAN IDs as invariant strings, matching the keys that
            // SelectVLANGroup hashes.
            return from g in groups
                   select new InterfaceFiltering.Group(g.Key, g.Value, "");
        }

        /// <summary>
        /// Mirrors GroupByVLANs, but keys on port-type descriptions.
        /// </summary>
        static IEnumerable<Group> GroupByPortType(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces)
        {
            var groups = new Dictionary<string, List<DiscoveredInterfaceWithUniqueID>>();
            foreach (var i in interfaces)
            {
                if (i.PortType == null || i.PortType.Length == 0)
                {
                    if (!groups.ContainsKey(EMPTY))
                        groups[EMPTY] = new List<DiscoveredInterfaceWithUniqueID>();
                    groups[EMPTY].Add(i);
                }
                else
                {

                    i.PortType.ToList().ForEach(portType =>
                    {
                        // An Unknown entry yields the empty description, so it forms a group keyed
                        // by the empty string. That group is separate from the EMPTY group used
                        // for interfaces with no port types.
                        string key = GetPortTypeDescription(portType);
                        if (!groups.ContainsKey(key))
                            groups[key] = new List<DiscoveredInterfaceWithUniqueID>();
                        groups[key].Add(i);
                    });
                }
            }
            return from g in groups
                   select new InterfaceFiltering.Group(g.Key, g.Value, "");
        }

        /// <summary>
        /// Chooses the grouping by a case-insensitive name. The "type", "node" and "alias" results
        /// are deferred LINQ queries, so each enumeration regroups the input and builds new Group
        /// objects.
        /// </summary>
        public static IEnumerable<Group> GroupBy(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, string type)
        {
            switch (type.ToLower())
            {
                case "type":
                    // Groups by type description. The ID and icon come from the first member's
                    // numeric InterfaceType: with type 6 and description "Ethernet", the ID is
                    // GroupNameToID("6Ethernet") and the icon is "6.gif".
                    return from g in interfaces.GroupBy(i => i.InterfaceTypeDescription)
                           select new InterfaceFiltering.Group(CheckGroupName(g.Key), g.ToList(), g.First().InterfaceType.ToString(CultureInfo.InvariantCulture))
                           {
                               Icon = g.First().InterfaceType.ToString(CultureInfo.InvariantCulture) + ".gif"
                           };
                case "node":
                    return from g in interfaces.GroupBy(i => i.NodeName)
                           select new InterfaceFiltering.Group(g.Key, g.ToList(), "");
                case "alias":
                    return from g in interfaces.GroupBy(i => i.InterfaceAlias)
                           select new InterfaceFiltering.Group(CheckGroupName(g.Key), g.ToList(), "");
                case "vlan":
                    return GroupByVLANs(interfaces);
                case "porttype":
                    return GroupByPortType(interfaces);
                default:
                    // Any other grouping name throws, with the unknown name as the message.
                    throw new IndexOutOfRangeException(type);
            }
        }

        /// <summary>
        /// "selected" and "unselected" (any case) test the flag; any other value, including the
        /// empty string, shows every interface.
        /// </summary>
        static bool IsVisible(DiscoveredInterfaceWithUniqueID i, string show)
        {
            switch (show.ToLower())
            {
                case "selected":
                    return i.IsSelected;
                case "unselected":
                    return !i.IsSelected;
                default:
                    return true;
            }
        }
        /// <summary>
        /// Deferred: the flags are checked when the result is enumerated, not when this is called.
        /// </summary>
        static IEnumerable<DiscoveredInterfaceWithUniqueID> ApplyShowFilter(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, string show)
        {
            if (interfaces == null)
                throw new ArgumentNullException("interfaces");
            return from i in interfaces
                   where IsVisible(i, show)
                   select i;
        }

        /// <summary>
        /// Keeps the interfaces whose statuses match any of the requested ones and returns the
        /// union.
        /// </summary>
        static List<DiscoveredInterfaceWithUniqueID> ApplyStatusFilter(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, IEnumerable<string> statuses)
        {
            // Both zero entries and three entries mean "no status filter". The check goes by count
            // alone, so any three entries return every interface.
            if (statuses.Count() == 3 || statuses.Count() == 0)
                return interfaces.ToList();

            var newList = new List<DiscoveredInterfaceWithUniqueID>();

            // Each recognised status appends its matches in turn, and names that are not
            // recognised add nothing. An interface that is operationally down and administratively
            // down matches both "down" and "shutdown" and is added twice; ReselectInterfaces
            // removes such repeats with ApplyDistinct.
            foreach (var statusValue in statuses)
            {
                switch (statusValue.ToLower())
                {
                    case "up":
                        newList.AddRange(interfaces.Where(i => i.OperStatus == (int)IfOperStatus.Up || i.OperStatus == (int)IfOperStatus.Dormant));
                        break;
                    case "down":
                        newList.AddRange(interfaces.Where(i => i.OperStatus == (int)IfOperStatus.Down || i.OperStatus == (int)IfOperStatus.NotPresent || i.OperStatus == (int)IfOperStatus.LowerLayerDown || i.OperStatus == (int)IfOperStatus.Testing || i.OperStatus == (int)IfOperStatus.Unknown));
                        break;
                    case "shutdown":
                        // Shutdown means administratively down while not operationally up,
                        // whatever the other operational states are.
                        newList.AddRange(interfaces.Where(i => i.OperStatus != (int)IfOperStatus.Up && i.AdminStatus == (int)IfAdminStatus.Down));
                        break;
                }
            }

            return newList;
        }

        /// <summary>
        /// Same union scheme as ApplyStatusFilter, over the three states of the nullable Virtual
        /// flag.
        /// </summary>
        static List<DiscoveredInterfaceWithUniqueID> ApplyTypeFilter(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, IEnumerable<string> types)
        {
            if (types.Count() == 3 || types.Count() == 0)
                return interfaces.ToList();

            var newList = new List<DiscoveredInterfaceWithUniqueID>();

            foreach (var type in types)
            {
                switch (type.ToLower())
                {
                    case "virtual":
                        // The three cases split the interfaces cleanly, so repeats come only from
                        // repeated type names in the input.
                        newList.AddRange(interfaces.Where(i => i.Virtual.HasValue && i.Virtual.Value));
                        break;
                    case "physical":
                        newList.AddRange(interfaces.Where(i => i.Virtual.HasValue && !i.Virtual.Value));
                        break;
                    case "unknown":
                        newList.AddRange(interfaces.Where(i => !i.Virtual.HasValue));
                        break;
                }
            }

            return newList;
        }

        /// <summary>
        /// Two protocol names exist, so two entries, like zero, skip the filter.
        /// </summary>
        static List<DiscoveredInterfaceWithUniqueID> ApplyProtocolFilter(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, IEnumerable<string> protocols)
        {
            if (protocols.Count() == 2 || protocols.Count() == 0)
                return interfaces.ToList();

            var newList = new List<DiscoveredInterfaceWithUniqueID>();

            foreach (var protocol in protocols)
            {
                switch (protocol.ToLower())
                {
                    case "snmp":
                        // SNMP means every interface whose subtype is not WMI.
                        newList.AddRange(interfaces.Where(i => i.InterfaceSubType != (int)NodeSubType.WMI));
                        break;
                    case "wmi":
                        newList.AddRange(interfaces.Where(i => i.InterfaceSubType == (int)NodeSubType.WMI));
                        break;
                }
            }

            return newList;
        }

        /// <summary>
        /// Union by port type. An interface carrying both Trunk and Access is added twice when both
        /// are requested.
        /// </summary>
        private static List<DiscoveredInterfaceWithUniqueID> ApplyPortFilter(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, IEnumerable<string> ports)
        {
            if (ports.Count() == 3 || ports.Count() == 0)
                return interfaces.ToList();

            var newList = new List<DiscoveredInterfaceWithUniqueID>();

            foreach (var port in ports)
            {
                switch (port.ToLower())
                {
                    case "trunk":
                        // Reads PortType directly, so each interface reaching this filter needs a
                        // non-null array.
                        newList.AddRange(interfaces.Where(i => i.PortType.Contains(VlanPortType.Trunk)));
                        break;
                    case "access":
                        newList.AddRange(interfaces.Where(i => i.PortType.Contains(VlanPortType.Access)));
                        break;
                    case "unknown":
                        // An interface counts as unknown when it has no port types or its first
                        // entry is Unknown.
                        newList.AddRange(interfaces.Where(i => i.PortType.Length == 0 || i.PortType[0] == VlanPortType.Unknown));
                        break;
                }
            }

            return newList;
        }

        /// <summary>
        /// Removes repeats by UniqueID, keeping one entry per wrapper. Reading UniqueID here
        /// numbers any wrapper that has no ID yet.
        /// </summary>
        static List<DiscoveredInterfaceWithUniqueID> ApplyDistinct(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces)
        {
            var m = new Dictionary<int, DiscoveredInterfaceWithUniqueID>();
            foreach (var i in interfaces)
                m[i.UniqueID] = i;
            return m.Values.ToList();
        }

        /// <summary>
        /// Builds the operand that an expression's property names. The node name comes from the
        /// callback because IDiscoveredInterface has no node name of its own.
        /// </summary>
        static IOperand GetOperand(string property, IDiscoveredInterface i, Func<IDiscoveredInterface, string> getNodeNameCallback)
        {
            switch (property.ToLower())
            {
                case "type":
                    return new StringOperand { Value = i.InterfaceTypeDescription };
                case "name":
                    return new StringOperand { Value = i.IfName };
                case "descr":
                    return new StringOperand { Value = i.InterfaceName };
                case "alias":
                    return new StringOperand { Value = i.InterfaceAlias };
                case "node":
                    return new StringOperand { Value = getNodeNameCallback(i) };
                case "all":
                    // Joins the five text fields with '|' into one string, so a single expression
                    // tests them together.
                    return new StringOperand { Value = i.InterfaceName + "|" + i.IfName + "|" + i.InterfaceTypeDescription + "|" + i.InterfaceAlias + "|" + getNodeNameCallback(i) };
                case "vlan":
                    // VLAN IDs become a number array, so "vlan" conditions compare against
                    // numbers, not text.
                    return new NumberArrayOperand { Values = (from v in i.VLANs select v.ID).ToArray() };
                default:
                    // Caught and logged in ApplyExpressions, where it causes the condition to be
                    // skipped.
                    throw new ArgumentOutOfRangeException("Unknown property: " + property);
            }
        }

        public static List<DiscoveredInterfaceWithUniqueID> ApplyExpressions(List<DiscoveredInterfaceWithUniqueID> interfaces, List<InterfaceFiltering.Expression> expressions)
        {
            // The cast holds because the list element type is DiscoveredInterfaceWithUniqueID, so
            // NodeName is always available.
            return ApplyExpressions(interfaces, expressions, (i) => ((DiscoveredInterfaceWithUniqueID)i).NodeName);
        }

        /// <summary>
        /// Applies the expressions one after another on a copy of the list, so an interface must
        /// pass all of them. The input list itself is not changed.
        /// </summary>
        public static List<T> ApplyExpressions<T>(List<T> interfaces, List<InterfaceFiltering.Expression> expressions, Func<IDiscoveredInterface, string> getNodeNameCallback) where T : IDiscoveredInterface
        {
            List<T> filtered = new List<T>(interfaces);
            expressions.ForEach(exp =>
                {
                    // Skips conditions with an empty value, and stops testing once nothing is left
                    // to filter.
                    if (!string.IsNullOrEmpty(exp.Val) && filtered.Count > 0)
                    {
                        // Decodes the value the way HTML forms encode it: '+' becomes a space,
                        // then percent escapes are decoded. For example, "core+sw%2D1" becomes
                        // "core sw-1".
                        string v = Uri.UnescapeDataString(exp.Val.Replace('+', ' '));
						try
						{
							IOperator op = OperatorFactory.GetOperator(exp.Op);
							IOperand val = op.ConvertValue(v);
							// filtered is reassigned only after ToList finishes. If the operator
							// lookup, the value conversion or an operand throws, the list from the
							// previous step is kept.
							filtered = (from i in filtered
										where op.Validate(GetOperand(exp.Prop, i, getNodeNameCallback), val)
										select i).ToList();
						}
						catch (Exception ex)
						{
							// A failing condition is logged with its decoded value and skipped;
							// the loop goes on to the next expression.
							log.ErrorFormat("ApplyExpressions: {0} Value: \"{1}\"", ex.Message, v);
						}

                    }
                });
            return filtered;
        }
        /// <summary>
        /// Lazily lists groups that have at least one interface visible under the show filter. The
        /// counts still cover every interface in the group, visible or not.
        /// </summary>
        public static IEnumerable<GroupUI> GetGroups(IEnumerable<Group> groups, string show)
        {
            foreach (var g in groups)
            {
                if (ApplyShowFilter(g.Interfaces, show).Any())
                {
                    yield return new GroupUI(g.ID, g.Icon, g.Name, g.Interfaces.Count(i => i.IsSelected), g.Interfaces.Count());
                }
            }
        }

        /// <summary>
        /// Pages through one group. offset counts raw positions, including hidden interfaces, and
        /// items is the number of visible interfaces wanted.
        /// </summary>
        public static ChunkUI GetInterfaces(Group group, string type, string value, string show, int offset, int items)
        {
            var newIfaces = group.Interfaces.Skip(offset);
            var result = new List<DiscoveredInterfaceWithUniqueID>();
            foreach (var i in newIfaces)
            {
                // Counts every interface visited, visible or not, so the returned Index is the raw
                // position to resume from.
                offset++;
                if (InterfaceFiltering.IsVisible(i, show))
                {
                    result.Add(i);
                    // The check runs only after an add, so items of 0 or less never stops the loop
                    // and every remaining visible interface is returned.
                    if (result.Count == items)
                        break;
                }
            }
            // Example: 10 interfaces, show "selected", selected ones at positions 1, 4 and 7,
            // offset 0, items 2. The loop stops after position 4, so Index is 5, the page holds
            // positions 1 and 4, and Left is 1 (position 7).
            newIfaces = group.Interfaces.Skip(offset);
            // The InterfaceUI objects are created lazily when Interfaces is enumerated. In
            // "porttype" grouping, value is the current group ID, which limits each row's VLANs to
            // that port type.
            return new ChunkUI(offset, newIfaces.Count(i => InterfaceFiltering.IsVisible(i, show)), from i in result select new InterfaceUI(i, type == "porttype" ? value : null));
        }

        /// <summary>
        /// Splits on commas without trimming. Null or empty input gives an empty array, which every
        /// Apply*Filter treats as "no filter".
        /// </summary>
        static string[] ParseSettings(string settings)
        {
            return string.IsNullOrEmpty(settings) ? new string[] { } : settings.Split(',');
        }

        /// <summary>
        /// With selectAll false, this only reports the current counts. interfaces is enumerated
        /// several times and its items are changed, so it must yield the same instances each time.
        /// </summary>
        public static GlobalInfo ReselectInterfaces(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, string statuses, string types, string ports, string protocols, List<Expression> expressions, bool selectAll)
        {
            var oldSelectedCount = interfaces.Count(x => x.IsSelected);

            // Clears every selection first, so only interfaces passing all filters end up
            // selected.
            if (selectAll)
            {
				// Clearing uses the same instances that the filters read next; the filters test
				// status, type, protocol and port, not IsSelected.
				foreach (var i in interfaces)
					i.IsSelected = false;

                var stateFilteredInterfaces = ApplyStatusFilter(interfaces, ParseSettings(statuses));
                var typeFilteredInterfaces = ApplyTypeFilter(stateFilteredInterfaces, ParseSettings(types));
                var protocolFilteredInterfaces = ApplyProtocolFilter(typeFilteredInterfaces, ParseSettings(protocols));
                var portFilteredInterfaces = ApplyPortFilter(protocolFilteredInterfaces, ParseSettings(ports));
                // The filters return unions that can repeat an interface. Removing repeats here
                // makes the count below a count of distinct interfaces.
                var distinctInterfaces = ApplyDistinct(portFilteredInterfaces);
                if (expressions != null && expressions.Count > 0)
                    distinctInterfaces = ApplyExpressions(distinctInterfaces, expressions);
                foreach (var i in distinctInterfaces)
					i.IsSelected = true;
                // The new selected total is exactly the set that was just selected, because every
                // other interface was cleared above.
                oldSelectedCount = distinctInterfaces.Count;
            }

            return new GlobalInfo
            {
                Selected = oldSelectedCount,
                Available = interfaces.Count()
            };
        }

        /// <summary>
        /// Sets one interface's selection inside a group. First throws InvalidOperationException if
        /// no interface in the group has that ID.
        /// </summary>
        public static InterfaceInfo SelectInterface(Group group, int id, string type, string value, bool select)
        {
            // UniqueID values come from InterfaceUI.ID, so the wrappers must be the same instances
            // that were paged out.
            var i = group.Interfaces.First(iface => iface.UniqueID == id);
            i.IsSelected = select;
            InterfaceInfo ii = null;
            // Returns null unless the current grouping is "vlan" or "porttype" and the interface
            // belongs to more than one group there. Only then do other groups' counts change too.
            if (type == "vlan" && i.VLANs.Count > 1)
            {
                // value is the current group's ID. Example: VLANs 10 and 20, with value equal to
                // GroupNameToID("10"), gives Groups containing only GroupNameToID("20").
                var otherGroups = i.VLANs.Select(v => InterfaceFiltering.GroupNameToID(v.ID.ToString())).Where(g => g != value).ToList();
                ii = new InterfaceInfo { ID = i.UniqueID, Select = select, Groups = otherGroups };
            }
            else if (type == "porttype" && i.PortType.Length > 1)
            {
                var otherGroups = i.PortType.ToList().Select(v => InterfaceFiltering.GroupNameToID(InterfaceFiltering.GetPortTypeDescription(v))).Where(g => g != value).ToList();
                ii = new InterfaceInfo { ID = i.UniqueID, Select = select, Groups = otherGroups };
            }
            return ii;
        }

        /// <summary>
        /// Sets every interface in the group to select and returns the signed change as Selected.
        /// </summary>
        public static GroupUI SelectGroup(Group group, string type, string value, bool select)
        {
            // Deferred query: it is evaluated once for Count and again by the loop, so the count
            // is taken before any flag changes.
            var filtered = group.Interfaces.Where(i => i.IsSelected != select);
            // For example, 4 of 10 selected and select true gives 6; select false gives -4.
            var selectedCount = filtered.Count();
            if (!select)
                selectedCount *= -1;
            // Each element is tested against the filter before its flag changes, so setting the
            // flag during the loop does not skip or repeat elements.
            foreach (var i in filtered)
                i.IsSelected = select;

            return new GroupUI(group.ID, string.Empty, string.Empty, selectedCount, 0);
        }
        /// <summary>
        /// Like SelectGroup, but also reports the count change for every other VLAN or port-type
        /// group that shares the changed interfaces. Any type other than "vlan" is treated as port
        /// type.
        /// </summary>
        public static VLANGroupUI SelectVLANGroup(Group group, string type, string value, bool select)
        {
            int mult = select ? 1 : -1;
            var groups = new Dictionary<string, int>();
            var filtered = group.Interfaces.Where(i => i.IsSelected != select);
            // The current group, identified by value, changes by the number of interfaces whose
            // flag will flip, with the sign of the change.
            groups[value] = filtered.Count() * mult;
            // Only interfaces in more than one group affect other groups. This query is deferred
            // and depends on IsSelected, so it must be read before the flags change.
            var ifaces = type == "vlan" ? filtered.Where(i => i.VLANs.Count > 1) : filtered.Where(i => i.PortType.Length > 1);
            foreach (var i in ifaces)
            {
                // These keys are the same group names GroupByVLANs and GroupByPortType used, so
                // hashing them gives matching group IDs.
                var keys = type == "vlan" ? i.VLANs.Select(vlan => vlan.ID.ToString(CultureInfo.InvariantCulture)) : i.PortType.Select(pt => InterfaceFiltering.GetPortTypeDescription(pt));
                keys.ToList().ForEach(key =>
                {
                    string g = InterfaceFiltering.GroupNameToID(key);
                    // Skipping the current group's ID keeps its entry equal to the full change set
                    // above. Example: selecting VLAN 10 with 3 unselected interfaces, one of them
                    // also in VLAN 20, gives +3 for value and +1 for GroupNameToID("20").
                    if (g != value)
                    {
                        if (!groups.ContainsKey(g))
                            groups[g] = 0;
                        groups[g] += mult;
                    }
                });
            }
            // Built before the flags change: the ToList calls fix the interface IDs now, because
            // afterwards the deferred queries would find nothing.
            var info = new VLANGroupUI
            {
                Select = select,
                Interfaces = ifaces.Select(i => i.UniqueID).ToList(),
                Groups = (from kvp in groups
                          select new GroupIncrement { ID = kvp.Key, Selected = kvp.Value }).ToList()
            };
            // Reuses the deferred filter, so each interface is tested and then flipped in turn.
            foreach (var i in filtered)
                i.IsSelected = select;
            return info;
        }

        /// <summary>
        /// Sets every flag to select. Selected is the full count or 0, and Available is the full
        /// count either way.
        /// </summary>
        public static GlobalInfo SelectAll(IEnumerable<DiscoveredInterfaceWithUniqueID> interfaces, bool select)
        {
            foreach (var i in interfaces)
                i.IsSelected = select;
            return new GlobalInfo { Selected = select ? interfaces.Count() : 0, Available = interfaces.Count() };

        }
    }
}
