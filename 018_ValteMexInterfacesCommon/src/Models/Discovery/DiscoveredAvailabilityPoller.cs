using System;
using System.Runtime.Serialization;
using ValteMex.Interfaces.Discovery.Strings;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    /// <summary>
    /// A disovery helper used to create a link between a discovered Interface object and
    /// an availability poller for that interface
    /// </summary>
    [Serializable]
    [DataContract(Name= "DAP", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
    public class DiscoveredAvailabilityPoller : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDisoveredObjectSelectionTag
    {
        /// <summary>
        /// ID of the node that the interface object has been discovered on.
        /// </summary>
        [DataMember(Name="NID")] public int NodeID { get; set; }

        /// <summary>
        /// If of the interface object that has been discovered.
        /// </summary>
        [DataMember(Name="II")] public int InterfaceIndex { get; set; }

        /// <summary>
        /// Type of the interface that has been discovered.
        /// </summary>
        [DataMember(Name="NST")] public int InterfaceSubType { get; set; }

        /// <summary>
        /// Constructor for the DAP object.
        /// </summary>
        public DiscoveredAvailabilityPoller()
        {
            // The parameterless constructor leaves all keys at zero. Such a poller matches only an
            // interface whose three keys are also zero.
            NodeID = 0;
            InterfaceIndex = 0;
            InterfaceSubType = 0;
        }

        /// <summary>
        /// Constructor used to create a link between an interface object and an availability poller
        /// </summary>
        /// <param name="i">The interface that the availability poller will link to.</param>
        public DiscoveredAvailabilityPoller(DiscoveredInterface i)
        {
            // A null interface throws NullReferenceException. The three copied keys must stay
            // identical to the parent's for IsChildOf to pair them.
            NodeID = i.DiscoveredNodeID;
            InterfaceIndex = i.InterfaceIndex;
            InterfaceSubType = i.InterfaceSubType;
        }

        /// <summary>
        /// The display name to use for the availability poller object.
        /// Returns "Availability" in most cases.
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.NPMLIBCODE_TM0_17; }
        }

        /// <summary>
        /// Definition output for testing if the object has a child of type parent.
        /// </summary>
        /// <param name="parent">The parent to test.</param>
        /// <returns>Returns True if the object has the specified object as a parent.</returns>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            DiscoveredInterface i = parent as DiscoveredInterface;

            // Only a DiscoveredInterface can be a parent. A match needs node ID, index and subtype
            // all equal, because an index alone is not unique across nodes or subtypes.
            return i != null && (i.DiscoveredNodeID == NodeID && i.InterfaceIndex == InterfaceIndex && i.InterfaceSubType == InterfaceSubType);
        }

        /// <summary>
        /// Returns true if the object appears in the node details resources.
        /// </summary>
        public override bool IsListedAsResource
        {
            get { return true; }
        }

        /// <summary>
        /// True if the poller is the Root Object (Master class).
        /// </summary>
        public override bool IsRootObject 
        {
            get { return false; }
        }

        /// <summary>
        /// The path to the icon used for the Note object.
        /// </summary>
        public string Icon
        {
            get { return "/Orion/Interfaces/Images/Icons/InterfaceAvailability.gif"; }
        }

        /// <summary>
        /// The tag to be placed in the selection query tag column.
        /// Will always return 'statistic'.
        /// </summary>
        public string SelectionTag 
        {
            // This matches the tag used by the errors poller, so both fall under the same
            // selection group.
            get { return "statistic"; }
        }
    }
}
