/*
 * Models one network interface found during discovery, serialized by DataContract under short
 * member names. Pollers is a list in memory but travels as the semicolon-joined SerializedPollers
 * string, which the serialization callbacks build and split. OperStatus and AdminStatus drive the
 * icon name and selection tag. InterfaceSubType decides between the WMI and the default variants
 * of the traffic and errors poller objects created for it. The copy constructor is what
 * MergeResults uses to clone incoming interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Interfaces.Common.Enums;
using ValteMex.Interfaces.Discovery.Strings;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "DI", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredInterface : DiscoveredObjectBase, IDisoveredObjectSelectionTag, IDiscoveredInterface, IDiscoveredObjectWithIcon
    {
        /// <summary>
        /// Compares against the WMI enum name, ignoring case, and returns "IW" on a match and "I"
        /// otherwise. A null objectSubType throws NullReferenceException.
        /// </summary>
        public static string GetNetObjectType(string objectSubType)
        {
            if (objectSubType.Equals(NodeSubType.WMI.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return "IW";
            }

            return "I";
        }

        #region Public interface

        [DataMember(Name = "NID")]
        public int DiscoveredNodeID { get; set; }

        [DataMember(Name = "IID")]
        public int DiscoveredInterfaceID { get; set; }

        [DataMember(Name = "II")]
        public int InterfaceIndex { get; set; }

        [DataMember(Name = "IN")]
        public string InterfaceName { get; set; }

        /// <summary>
        /// EmitDefaultValue = false omits the member when it holds its default. Because the
        /// serializer runs no constructor, an omitted member reads back as the CLR default (0, null
        /// or false).
        /// </summary>
        [DataMember(Name = "IT", EmitDefaultValue = false)]
        public int InterfaceType { get; set; }

        [DataMember(Name = "IST", EmitDefaultValue = false)]
        public int InterfaceSubType { get; set; }

        [DataMember(Name = "ITT", EmitDefaultValue = false)]
        public string InterfaceTypeName { get; set; }

        [DataMember(Name = "ITD", EmitDefaultValue = false)]
        public string InterfaceTypeDescription { get; set; }

        [DataMember(Name = "OS")]
        public int OperStatus { get; set; }

        [DataMember(Name = "AS", EmitDefaultValue = false)]
        public int AdminStatus { get; set; }

        [DataMember(Name = "MAC")]
        public string PhysicalAddress { get; set; }

        [DataMember(Name = "IfN", EmitDefaultValue = false)]
        public string IfName { get; set; }

        [DataMember(Name = "IA", EmitDefaultValue = false)]
        public string InterfaceAlias { get; set; }

        /// <summary>
        /// The constructor sets this to true. A serialized false is omitted and still reads back as
        /// false, because deserialization doesn't run the constructor.
        /// </summary>
        [DataMember(Name = "CA", EmitDefaultValue = false)]
        public bool CollectAvailability { get; set; }

        // not serializable, helper property to target discovered node results
        public string ObjectSubType
        {
            get
            {
                // Any subtype other than WMI reports SNMP, including 0 from the default
                // constructor.
                return this.InterfaceSubType == (int)NodeSubType.WMI
                    ? NodeSubType.WMI.ToString()
                    : NodeSubType.SNMP.ToString();
            }
        }

        [DataMember(Name = "PT")] public VlanPortType[] PortType { get; set; }

        /// <summary>
        /// Written only by OnSerializing, e.g. "I.StatisticsTraffic;I.StatisticsErrors" for two
        /// pollers.
        /// </summary>
        [DataMember(Name = "SP")]
        public string SerializedPollers { get; set; } // used for serialization/deserialization only

        public List<string> Pollers { get; set; } // used in discovery and import

        [DataMember(Name = "VLANs", EmitDefaultValue = false)]
        public List<DiscoveredVLAN> VLANs { get; set; }

        [DataMember(Name = "V", EmitDefaultValue = false)]
        public bool? Virtual { get; set; }

        [DataMember(Name = "SSI", EmitDefaultValue = false)]
        public bool IsSelectedForScheduledImport { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext sc)
        {
            // Pollers must be non-null at this point. Poller names must not contain ';', since
            // OnDeserialized splits on it.
            SerializedPollers = string.Join(";", Pollers.ToArray());
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext sc)
        {
            // The serializer skips constructors, so Pollers would stay null without this step. A
            // missing or empty string gives an empty list, and "a;b" gives ["a", "b"].
            Pollers = string.IsNullOrEmpty(SerializedPollers)
                ? new List<string>()
                : SerializedPollers.Split(';').ToList();
        }

        #endregion

        [DataMember(Name = "DuplexMode")]
        public int DuplexMode { get; set; }

        /// <summary>
        /// Defaults mark the interface as selected for both manual and scheduled import, turn
        /// availability collection on, and set strings to empty rather than null.
        /// </summary>
        public DiscoveredInterface()
        {
            DiscoveredNodeID = 0;
            DiscoveredInterfaceID = 0;
            InterfaceIndex = 0;
            InterfaceName = string.Empty;
            InterfaceType = 0;
            InterfaceSubType = 0;
            InterfaceTypeName = string.Empty;
            InterfaceTypeDescription = string.Empty;
            OperStatus = 0;
            AdminStatus = 0;
            PhysicalAddress = string.Empty;
            IfName = string.Empty;
            InterfaceAlias = string.Empty;
            IsSelected = true;
            CollectAvailability = true;
            Pollers = new List<string>();
            VLANs = new List<DiscoveredVLAN>();
            Virtual = null;
            PortType = new VlanPortType[0];
            IsSelectedForScheduledImport = true;
            DuplexMode = (int)IfDuplexModeStatus.Unknown;
        }

        /// <summary>
        /// Scalars and the PortType array reference are shared with the source. Pollers and VLANs
        /// get new lists that hold the same elements, so i.Pollers and i.VLANs must be non-null.
        /// Parent isn't copied.
        /// </summary>
        public DiscoveredInterface(DiscoveredInterface i)
        {
            DiscoveredNodeID = i.DiscoveredNodeID;
            DiscoveredInterfaceID = i.DiscoveredInterfaceID;
            InterfaceIndex = i.InterfaceIndex;
            InterfaceName = i.InterfaceName;
            InterfaceType = i.InterfaceType;
            InterfaceSubType = i.InterfaceSubType;
            InterfaceTypeName = i.InterfaceTypeName;
            InterfaceTypeDescription = i.InterfaceTypeDescription;
            OperStatus = i.OperStatus;
            AdminStatus = i.AdminStatus;
            PhysicalAddress = i.PhysicalAddress;
            IfName = i.IfName;
            InterfaceAlias = i.InterfaceAlias;
            IsSelected = i.IsSelected;
            CollectAvailability = i.CollectAvailability;
            Virtual = i.Virtual;
            PortType = i.PortType;
            IsSelectedForScheduledImport = i.IsSelectedForScheduledImport;
            DuplexMode = i.DuplexMode;
            if (Pollers == null)
            {
                Pollers = new List<string>();
            }
            Pollers.Clear();
            Pollers.AddRange(i.Pollers);
            if (VLANs == null)
            {
                VLANs = new List<DiscoveredVLAN>();
            }
            VLANs.Clear();
            VLANs.AddRange(i.VLANs);
        }

        /// <summary> The discovered node the interface belongs to, where the caller has set it. </summary>
        public IDiscoveredObject Parent { get; set; }

        public override string DisplayName
        {
            get { return InterfacesHelper.GetCaption(this.InterfaceName, this.InterfaceAlias, this.IfName); }
        }

        /// <summary>
        /// Only a DiscoveredNode whose NodeID equals DiscoveredNodeID qualifies; a parent of any
        /// other type returns false.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            var n = parent as DiscoveredNode;
            return n != null && n.NodeID == this.DiscoveredNodeID;
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public string IconName
        {
            get
            {
                var result = "Unknown";

                // Up and Dormant map to "Up", and Testing to "Testing". Down and LowerLayerDown
                // depend on the admin status, and any other value keeps "Unknown".
                switch (unchecked((IfOperStatus)OperStatus))
                {
                    case IfOperStatus.Up:
                    case IfOperStatus.Dormant:
                        result = "Up";
                        break;
                    case IfOperStatus.Testing:
                        result = "Testing";
                        break;
                    case IfOperStatus.Down:
                    case IfOperStatus.LowerLayerDown:
                        // For example, OperStatus Down with AdminStatus Down gives "Shutdown",
                        // while OperStatus Down with any other admin status gives "Down".
                        result = AdminStatus == (int)IfAdminStatus.Down ? "Shutdown" : "Down";
                        break;
                }

                return result;
            }
        }

        public string Icon
        {
            // The icon name fills the file name, e.g. "Down" gives ".../Small-Down.gif".
            get { return string.Format("/Orion/images/StatusIcons/Small-{0}.gif", this.IconName); }
        }

        public string SelectionTag
        {
            // Only interfaces whose OperStatus is Up get the "active" tag; all others get an empty
            // tag.
            get { return this.OperStatus == (int)IfOperStatus.Up ? "active" : string.Empty; }
        }

        /// <summary>
        /// The poller copies this interface's node ID, index and subtype. Its IsChildOf therefore
        /// matches this interface, and the WMI variant differs only in its identifier.
        /// </summary>
        internal DiscoveredTrafficPoller CreateTrafficPoller()
        {
            if (this.InterfaceSubType == (int) NodeSubType.WMI)
            {
                return new DiscoveredTrafficPollerWmi(this);
            }

            return new DiscoveredTrafficPoller(this);
        }

        internal DiscoveredErrorsPoller CreateErrorsPoller()
        {
            if (this.InterfaceSubType == (int) NodeSubType.WMI)
            {
                return new DiscoveredErrorsPollerWmi(this);
            }

            return new DiscoveredErrorsPoller(this);
        }
    }
}
