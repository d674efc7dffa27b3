/*
 * Abstract base adding nothing to InventoryStepConditional; its protected constructor allows
 * construction only through derived steps.
 */
using ValteMex.Orion.Discovery.Contract.Inventory;

namespace ValteMex.Orion.Orchestrators.Common.Discovery
{
    public abstract class OrchestratorInventoryStep : InventoryStepConditional
    {
        protected OrchestratorInventoryStep()
        {
        }
    }
}
