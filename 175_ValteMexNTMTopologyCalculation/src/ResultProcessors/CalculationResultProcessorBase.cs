/*
 * Base for result processors. Initialize must be called first: it stores the shared service
 * container and sets a flag that subclasses check before processing.
 */
using System;

using ValteMex.NTM.Topology.Calculation.ResultProcessors;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    public abstract class CalculationResultProcessorBase : ICalculationResultProcessor
    {
        protected GenericServiceContainer sharedServices;

        protected bool isInitialized = false;

        /// <summary>
        /// Calling this again replaces the container.
        /// </summary>
        public virtual void Initialize(GenericServiceContainer serviceContainer)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException("serviceContainer");
            }

            this.sharedServices = serviceContainer;
            this.isInitialized = true;
        }

        public abstract void Process(Result calculationResult);

        public abstract string ProcessorName { get; }
    }
}
