using ValteMex.NTM.Common.CodeStructures;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    /// <summary>
    /// Interface for processing of Topology calculation result.
    /// Concrete calculation result processors implements this interface
    /// </summary>
    public interface ICalculationResultProcessor
    {
        /// <summary>
        /// Process TopologyCalculation result
        /// </summary>
        /// <param name="calculationResult">Calculation result</param>
        void Process(Result calculationResult);

        /// <summary>
        /// Initializes Calculation result processor using services from provided IGenericServiceContainer
        /// </summary>
        /// <param name="serviceContainer">Service container for result processor</param>
        void Initialize(GenericServiceContainer serviceContainer);

        /// <summary>
        /// Safe (for description) name of processor.
        /// Preferred is stripped processor type.
        /// </summary>
        string ProcessorName { get; }
    }
}
