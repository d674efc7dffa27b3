/*
 * Carries the orchestrators found by discovery as a serializable plugin result. The copy
 * constructor builds a new list of copied items, which GetFilteredPluginResult returns without
 * filtering anything, and MergeResults appends another result's orchestrators after remapping
 * their node IDs through the supplied object mapping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Orchestrators.Common.Models.Discovery
{
    /// <summary>
    /// Discovery plugin result.
    /// Discovery results are stored in a collection of discovered orchestrator instances.
    /// </summary>
    [Serializable]
    [DataContract(Name = "OrchestratorsDiscoveryPluginResult", Namespace = "http://schemas.valtemex.com/2020/Orion/Orchestrators")]
    public class OrchestratorsDiscoveryPluginResult : DiscoveryPluginResultBase, IDiscoveryPluginResultMerge
    {
        public override string PluginShortName => "Orchestrators Discovery Plugin";

        [DataMember]
        public List<DiscoveredOrchestrator> DiscoveredOrchestrators { get; set; }

        public OrchestratorsDiscoveryPluginResult()
        {
            DiscoveredOrchestrators = new List<DiscoveredOrchestrator>();
        }

        public OrchestratorsDiscoveryPluginResult(OrchestratorsDiscoveryPluginResult result)
            : base(result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (result.DiscoveredOrchestrators == null)
            {
                throw new ArgumentException(nameof(DiscoveredOrchestrators), "Valud can not be null");
            }

            // Each item goes through the DiscoveredOrchestrator copy constructor, so the list is
            // new but the copies still share their NodeOrchestratorInfo objects with the source.
            this.DiscoveredOrchestrators = new List<DiscoveredOrchestrator>();
            result.DiscoveredOrchestrators.ForEach(d => DiscoveredOrchestrators.Add(new DiscoveredOrchestrator(d)));
        }

        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            var result = new List<IDiscoveredObject>();
            // Returns a new list, so callers adding to it do not change DiscoveredOrchestrators.
            DiscoveredOrchestrators.ForEach(d => result.Add(d));
            return result;
        }

        public override DiscoveryPluginResultBase GetFilteredPluginResult()
        {
            return new OrchestratorsDiscoveryPluginResult(this);
        }

        public void MergeResults(DiscoveryPluginResultBase otherResults,
            DiscoveryPluginResultObjectMapping objectMapping, int? profileId)
        {
            // Results of any other plugin type are ignored silently, before the mapping is checked
            // for null.
            if (!(otherResults is OrchestratorsDiscoveryPluginResult finalResults))
            {
                return;
            }

            if (objectMapping == null)
            {
                throw new ArgumentNullException(nameof(objectMapping));
            }

            foreach (DiscoveredOrchestrator discoveredItem in finalResults.DiscoveredOrchestrators)
            {
                var newItem = new DiscoveredOrchestrator(discoveredItem);
                // Looks up the mapping under key "N" for the item's node ID; for example node ID 5
                // mapped to 42 is stored as 42, and an unmapped ID is kept.
                var mapping = objectMapping.GetMappedObjectInfo("N", discoveredItem.NodeOrchestratorInfo.NodeId);
                // Because the copy shares NodeOrchestratorInfo with discoveredItem, this
                // assignment also rewrites the node ID inside otherResults.
                newItem.NodeOrchestratorInfo.NodeId = mapping != null
                    ? mapping.Id
                    : newItem.NodeOrchestratorInfo.NodeId;

                DiscoveredOrchestrators.Add(newItem);
            }
        }
    }
}
