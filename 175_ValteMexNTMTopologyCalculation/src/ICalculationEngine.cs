using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Interface for calculating of three TOPOLOGY
    /// </summary>
    public interface ICalculationEngine
    {
        /// <summary>
        /// Calculate topology, uses initialized configuration
        /// </summary>
        /// <returns>Calculation result</returns>
        Result Calculate();

        /// <summary>
        /// Process calculation result
        /// </summary>
        /// <param name="result">Result for processing</param>
        void ProcessResult(Result result);
    }
}
