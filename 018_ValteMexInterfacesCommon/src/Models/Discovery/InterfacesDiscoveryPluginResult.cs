/*
 * Holds the interfaces and port types found by interfaces discovery and turns them into a flat
 * list of discovered objects. GetDiscoveredObjects walks only the interfaces selected for
 * scheduled import. For each one it emits the interface and then the availability, traffic and
 * errors pollers that its flag and poller names call for. MergeResults appends another result's
 * interfaces and port types, giving interfaces new IDs and remapping node IDs.
 * GetFilteredPluginResult returns a copy built by the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "InterfacesDiscoveryPluginResult", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class InterfacesDiscoveryPluginResult : DiscoveryPluginResultBase, IDiscoveryPluginResultMerge
    {
        #region Public interface

        public override string PluginShortName
        {
            get { return "Interfaces Discovery Plugin"; }
        }

        /// <summary>
        /// The filter is evaluated on each enumeration, so later changes to the list or to the
        /// flags show up without rebuilding anything.
        /// </summary>
        public IEnumerable<DiscoveredInterface> DiscoveredInterfaces
        {
            get { return AllDiscoveredInterfaces.Where(i => i.IsSelectedForScheduledImport); }
        }

        [DataMember]
        public List<DiscoveredInterface> AllDiscoveredInterfaces { get; set; }

        [DataMember]
        public List<DiscoveredInterfacePortType> AllDiscoveredInterfacePortTypes { get; set; }

        public InterfacesDiscoveryPluginResult()
        {
            AllDiscoveredInterfaces = new List<DiscoveredInterface>();
            AllDiscoveredInterfacePortTypes = new List<DiscoveredInterfacePortType>();
        }

        /// <summary>
        /// The new lists share their interface and port type objects with the source, so editing an
        /// element affects both results. A null AllDiscoveredInterfaces throws
        /// ArgumentNullException, while a null port type list becomes empty.
        /// </summary>
        public InterfacesDiscoveryPluginResult(InterfacesDiscoveryPluginResult result)
            : base(result)
        {
            this.AllDiscoveredInterfaces = new List<DiscoveredInterface>(result.AllDiscoveredInterfaces);
            this.AllDiscoveredInterfacePortTypes = result.AllDiscoveredInterfacePortTypes == null
                ? new List<DiscoveredInterfacePortType>()
                : new List<DiscoveredInterfacePortType>(result.AllDiscoveredInterfacePortTypes);
        }

        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            // For example, an interface with CollectAvailability true and Pollers
            // ["I.StatisticsTraffic"] yields three objects: the interface, its availability poller
            // and its traffic poller.
            var discoveredPollers = new List<IDiscoveredObject>();

            foreach (var i in DiscoveredInterfaces)
            {
                discoveredPollers.Add(i);

                // add availability poller when CollectAvailability flag is on
                if (i.CollectAvailability)
                {
                    discoveredPollers.Add(new DiscoveredAvailabilityPoller(i));
                }

                if (TrafficPollerExists(i.Pollers))
                {
                    discoveredPollers.Add(i.CreateTrafficPoller());
                }

                if (ErrorPollerExists(i.Pollers))
                {
                    discoveredPollers.Add(i.CreateErrorsPoller());
                }
            }

            return discoveredPollers;
        }

        public override DiscoveryPluginResultBase GetFilteredPluginResult()
        {
            return new InterfacesDiscoveryPluginResult(this);
        }

        /// <summary>
        /// Matching is by prefix, so any name beginning "I.StatisticsTraffic" or
        /// "IW.StatisticsTraffic" counts. A null list returns false.
        /// </summary>
        public static bool TrafficPollerExists(List<string> pollers)
        {
            return pollers != null &&
                   (pollers.Exists(p => p.StartsWith(DiscoveredTrafficPoller.PollerIdentifier)) ||
                    pollers.Exists(p => p.StartsWith("IW.StatisticsTraffic")));
        }

        /// <summary>
        /// Uses the same prefix rule for the "I.StatisticsErrors" and "IW.StatisticsErrors" names.
        /// </summary>
        public static bool ErrorPollerExists(List<string> pollers)
        {
            return pollers != null &&
                   (pollers.Exists(p => p.StartsWith("I.StatisticsErrors")) ||
                    pollers.Exists(p => p.StartsWith("IW.StatisticsErrors")));
        }

        /// <summary>
        /// A result of any other type is ignored, and nothing is merged.
        /// </summary>
        public void MergeResults(DiscoveryPluginResultBase otherResults,
                                 DiscoveryPluginResultObjectMapping objectMapping,
                                 int? profileId)
        {
            var otherInterfacesResult = otherResults as InterfacesDiscoveryPluginResult;
            if (otherInterfacesResult == null)
            {
                return;
            }

            // copy interfaces and mapping
            int ifNextId = this.AllDiscoveredInterfaces.Any()
                ? this.AllDiscoveredInterfaces.Max(x => x.DiscoveredInterfaceID)
                : 0;
            // Incoming IDs are discarded, and new IDs continue after the highest existing one. For
            // example, with an existing maximum of 5, two incoming interfaces become 6 and 7; if
            // this result has no interfaces, numbering starts at 1.
            foreach (var iface in otherInterfacesResult.AllDiscoveredInterfaces)
            {
                var newIface = new DiscoveredInterface(iface);
                newIface.DiscoveredInterfaceID = ++ifNextId;

                // The node ID is looked up in the mapping under "N". An unmapped node keeps its
                // incoming ID.
                var mappedNodeInfo = objectMapping.GetMappedObjectInfo(
                    "N", iface.DiscoveredNodeID);
                newIface.DiscoveredNodeID = mappedNodeInfo == null
                    ? newIface.DiscoveredNodeID
                    : mappedNodeInfo.Id;

                this.AllDiscoveredInterfaces.Add(newIface);
            }

            // copy port types,
            // older plugin versions don't support AllDiscoveredInterfacePortTypes list
            if (otherInterfacesResult.AllDiscoveredInterfacePortTypes == null)
            {
                return;
            }

            // Each port type is cloned and its node ID remapped the same way; its interface index
            // is kept unchanged.
            foreach (var portType in otherInterfacesResult.AllDiscoveredInterfacePortTypes)
            {
                var newPortType = new DiscoveredInterfacePortType(portType);

                // port type is a child of interface -> no need to create additional mapping
                var mappedNodeInfo = objectMapping.GetMappedObjectInfo(
                    "N", portType.DiscoveredNodeId);
                newPortType.DiscoveredNodeId = mappedNodeInfo == null
                                                  ? newPortType.DiscoveredNodeId
                                                  : mappedNodeInfo.Id;

                this.AllDiscoveredInterfacePortTypes.Add(newPortType);
            }
        }

        #endregion
    }
}
