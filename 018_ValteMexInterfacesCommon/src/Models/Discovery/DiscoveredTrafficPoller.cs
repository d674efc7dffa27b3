/*
 * Represents the traffic statistics poller offered for one discovered interface, listed as a
 * resource with its own icon and the "statistic" selection tag. It holds the interface's node ID,
 * index and subtype, which the constructor copies from a DiscoveredInterface. It accepts a parent
 * only when all three match. Identifier reports the poller name, and the WMI subclass overrides
 * it.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Interfaces.Discovery.Strings;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "DTP", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredTrafficPoller : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDiscoveredPollerIdentifier, IDisoveredObjectSelectionTag
    {
        /// <summary>
        /// TrafficPollerExists matches poller names by prefix against this value, so any entry
        /// beginning "I.StatisticsTraffic" triggers creation of this poller.
        /// </summary>
        public const string PollerIdentifier = "I.StatisticsTraffic";

        [DataMember(Name = "NID")]
        public int NodeID { get; set; }

        [DataMember(Name = "II")]
        public int InterfaceIndex { get; set; }

        [DataMember(Name = "IST")]
        public int InterfaceSubType { get; set; }

        public DiscoveredTrafficPoller()
        {
            NodeID = 0;
            InterfaceIndex = 0;
            InterfaceSubType = 0;
        }

        public DiscoveredTrafficPoller(DiscoveredInterface i)
        {
            NodeID = i.DiscoveredNodeID;
            InterfaceIndex = i.InterfaceIndex;
            InterfaceSubType = i.InterfaceSubType;
        }

        #region IDiscoveredObject
        public override string DisplayName
        {
            get { return Resources.NPMLIBCODE_TM0_18; }
        }

        /// <summary>
        /// All three fields must match, so the same interface index on another node, or under the
        /// other subtype, isn't a parent.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            var i = parent as DiscoveredInterface;

            return i != null
                && (i.DiscoveredNodeID == NodeID
                    && i.InterfaceIndex == InterfaceIndex
                    && i.InterfaceSubType == InterfaceSubType);
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        public override bool IsRootObject
        {
            get { return false; }
        }
        #endregion

        #region IDiscoveredObjectWithIcon
        public string Icon
        {
            get { return "/Orion/Interfaces/Images/Icons/InterfaceTrafficCharts.png"; }
        }


        /// <summary>
        /// Declared virtual so DiscoveredTrafficPollerWmi can return its own name; the base class
        /// returns the constant.
        /// </summary>
        public virtual string Identifier
        {
            get
            {
                return PollerIdentifier;
            }
        }
        #endregion

        #region IDisoveredObjectSelectionTag
        public string SelectionTag
        {
            get { return "statistic"; }
        }
        #endregion
    }
}
