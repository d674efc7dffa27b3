/*
 * Gives node processors their common flow. Process requires a result and prior initialization,
 * builds direct data accessors over the shared StoreBase and passes the discovered-nodes accessor
 * to ProcessInternal. GetShadowIdAndCreateProperty computes the first shadow ID once and stores it
 * in a properties collection inside the shared container. That way every processor sharing the
 * container sees the same value, even after an earlier processor has stored new nodes and raised
 * the maximum ID.
 */
using System;
using System.Linq;

using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Topology.Common.Interfaces;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    public abstract class CalculationNodesProcessorBase : CalculationResultProcessorBase
    {
        protected abstract void ProcessInternal(IDiscoveredNodesDataAccessor nodesAccessor, Result calculationResult);

        protected abstract bool ShouldProcess(INode node);

        public override void Process(Result calculationResult)
        {
            if (calculationResult == null)
            {
                throw new ArgumentNullException(nameof(calculationResult));
            }

            // Initialize in the base class sets this flag and the shared container, so Process
            // must not be called before it.
            if (!this.isInitialized)
            {
                throw new InvalidOperationException("Can't process calculation result without processor initialization.");
            }

            DirectDataAccessorsFactory accessorsFactory = new DirectDataAccessorsFactory();
            accessorsFactory.Initialize(this.sharedServices.GetService<StoreBase>());
            IDiscoveredNodesDataAccessor accessor = accessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            this.ProcessInternal(accessor, calculationResult);
        }

        protected int GetShadowIdAndCreateProperty(IDiscoveredNodesDataAccessor nodesAccessor)
        {
            // The properties collection is created on first use and then reused through the
            // container.
            if (!this.sharedServices.HasService<NodesProcessorPropertiesCollection>())
            {
                this.sharedServices.AddService(new NodesProcessorPropertiesCollection());
            }

            var processorProperties = this.sharedServices.GetService<NodesProcessorPropertiesCollection>();
            if (!processorProperties.HasProperty("FirstShadowId"))
            {
                var allNodes = nodesAccessor.GetAllNodes();
                var maxId = 0;
                if (allNodes.Count != 0)
                {
                    maxId = allNodes.Max(n => n.NodeID);
                }

                // The value is the highest stored NodeID plus one. Stored IDs 4 and 9 give 10, and
                // no stored nodes give 1.
                processorProperties.Add("FirstShadowId", maxId + 1);
            }

            return (int)processorProperties.Get("FirstShadowId");
        }
    }
}
