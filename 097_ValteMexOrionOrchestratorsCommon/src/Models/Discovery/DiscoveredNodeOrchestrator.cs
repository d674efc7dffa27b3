using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.Orion.Orchestrators.Common.Models.Discovery
{
    /// <summary>
    /// Discovered feature used to store information about discovered orchestrator node.
    /// </summary>
    public class DiscoveredNodeOrchestrator : DiscoveredFeatureBase
    {
        /// <summary>
        /// Feature element name; changing it breaks matching against stored or serialized features
        /// with the old name.
        /// </summary>
        public const string NodeOrchestratorFeatureName = "NodeOrchestrator";

        /// <summary>
        /// Discovered orchestrator node.
        /// </summary>
        public DiscoveredOrchestrator Orchestrator { get; set; }

        public override string ElementName => NodeOrchestratorFeatureName;

        /// <summary>
        /// Returns string representation of the DiscoveredNodeOrchestrator instance.
        /// </summary>
        public override string ToString()
        {
            if (Orchestrator == null)
            {
                return "No Orchestrator";
            }

            // Throws NullReferenceException if NodeOrchestratorInfo or its Orchestrator is null;
            // only a null Orchestrator on this feature is handled.
            return $"Orchestrator node ID: {Orchestrator.NodeOrchestratorInfo.Orchestrator.NodeId}";
        }
    }
}
