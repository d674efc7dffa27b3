/*
 * Inventory result that adds the orchestrator information found for a node to InventoryResultBase.
 */
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Orchestrators.Common.Models.Inventory
{
    public class OrchestratorInventoryResult : InventoryResultBase
    {
        public NodeOrchestratorInfo NodeOrchestratorInfo { get; set; }
    }        
}
