/*
 * Runs topology calculation over the shared services. It reads the TopologyLoggingConfiguration,
 * builds an engine from the container, calculates, and then hands the result back to the same
 * engine for processing.
 */
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Jobs.Phases
{
    /// <summary>
    /// Class representing job phase which handles NTM specific topology calculation.
    /// </summary>
    internal class CalculationPhase : TopologyJobPhase
    {
        public CalculationPhase(GenericServiceContainer services, System.Action<object, System.EventArgs> progressHandler)
            : base(services, progressHandler)
        {

        }

        public override void Execute()
        {
            var loggingConfiguration = sharedServices.GetService<TopologyLoggingConfiguration>();
            var engine = CalculationEngineCreator.CreateNtmSpecificWithServices(sharedServices, loggingConfiguration);

            var result = engine.Calculate();
            engine.ProcessResult(result);
        }

        /// <summary>
        /// Cancel does nothing, so a calculation that has started runs until Calculate and
        /// ProcessResult return.
        /// </summary>
        public override void Cancel()
        {

        }
    }
}
