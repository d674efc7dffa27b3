/*
 * Discovery result object for an orchestrator, serialized under a data contract, that attaches to
 * the discovered node whose ID equals its NodeOrchestratorInfo.NodeId. It is never a root object
 * and never listed as a resource.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Orchestrators.Common.Models.Discovery
{
    /// <summary>
    /// Discovered orchestrator device
    /// </summary>
    [System.Serializable]
    [DataContract(Name = "DiscoveredOrchestrator", Namespace = "http://schemas.valtemex.com/2020/Orion/Orchestrators")]
    public class DiscoveredOrchestrator : DiscoveredObjectBase
    {
        [DataMember(Name = "Orchestrator")]
        public NodeOrchestratorInfo NodeOrchestratorInfo { get; set; }

        #region Constructors

        public DiscoveredOrchestrator()
        {
        }
        
        /// <summary>
        /// The copy shares the same NodeOrchestratorInfo instance as the source, so changing the
        /// copy's NodeId also changes the source's.
        /// </summary>
        public DiscoveredOrchestrator(DiscoveredOrchestrator discoveredOrchestrator)
        {
            if (discoveredOrchestrator == null)
            {
                throw new ArgumentNullException(nameof(discoveredOrchestrator));
            }

            NodeOrchestratorInfo = discoveredOrchestrator.NodeOrchestratorInfo;
        }
        #endregion

        public override bool IsChildOf(IDiscoveredObject parent)
        {
            // Only a DiscoveredNode parent can match, and only by equal node ID; for example node
            // 12 is the parent of an orchestrator whose NodeId is 12.
            return parent is DiscoveredNode parentNode && parentNode.NodeID == NodeOrchestratorInfo.NodeId;
        }

        public override bool IsRootObject => false;

        public override bool IsListedAsResource => false;

        public override string DisplayName => "Orchestrator";
    }
}
