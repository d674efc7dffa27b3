/*
 * Represents, during discovery, the error-statistics poller for one discovered interface, keyed by
 * node ID, interface index and interface subtype. The constructor taking a DiscoveredInterface
 * copies those three keys, and IsChildOf compares the same three to place this object under that
 * interface and no other. All other members return fixed values: the display name, icon path,
 * selection tag and poller identifier.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Interfaces.Discovery.Strings;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    /// <summary>
    /// Discovery helper object used to link a interface poller object to a interfaces interface error poller
    /// </summary>
    [Serializable]
    [DataContract(Name = "DEP", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
    public class DiscoveredErrorsPoller : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDiscoveredPollerIdentifier, IDisoveredObjectSelectionTag
    {
        /// <summary>
        /// Returned by Identifier in this class; a derived class that overrides Identifier does not
        /// change this constant.
        /// </summary>
        public const string PollerIdentifier = "I.StatisticsErrors";

        /// <exclude />
        [DataMember(Name = "NID")]
        public int NodeID { get; set; }

        /// <exclude />
        [DataMember(Name = "II")]
        public int InterfaceIndex { get; set; }

        /// <exclude />
        [DataMember(Name = "NST")]
        public int InterfaceSubType { get; set; }

        /// <exclude />
        public DiscoveredErrorsPoller()
        {
            // The parameterless constructor is used when the object is deserialized, and zero keys
            // match no interface until they are set.
            NodeID = 0;
            InterfaceIndex = 0;
            InterfaceSubType = 0;
        }

        /// <exclude />
        public DiscoveredErrorsPoller(DiscoveredInterface i)
        {
            // These three keys must stay in step with the comparison in IsChildOf, or the poller
            // will not attach to the interface it came from.
            NodeID = i.DiscoveredNodeID;
            InterfaceIndex = i.InterfaceIndex;
            InterfaceSubType = i.InterfaceSubType;
        }

        /// <exclude />
        public override string DisplayName
        {
            get { return Resources.NPMLIBCODE_TM0_16; }
        }

        /// <exclude />
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            DiscoveredInterface i = parent as DiscoveredInterface;

            // The match needs all three keys to be equal. A parent that is not a
            // DiscoveredInterface, or is null, gives false.
            return i != null && (i.DiscoveredNodeID == NodeID && i.InterfaceIndex == InterfaceIndex && i.InterfaceSubType == InterfaceSubType);
        }

        /// <exclude />
        public override bool IsListedAsResource
        {
            get { return true; }
        }

        /// <exclude />
        public override bool IsRootObject
        {
            get { return false; }
        }

        /// <exclude />
        public string Icon
        {
            get { return "/Orion/Interfaces/Images/Icons/InterfaceErrorCharts.png"; }
        }

        /// <exclude />
        public virtual string Identifier
        {
            // Virtual, so a derived poller can report a different identifier.
            get { return PollerIdentifier; }
        }

        /// <exclude />
        public string SelectionTag
        {
            get { return "statistic"; }
        }
    }
}
