using System;
using ValteMex.NTM.Topology.Calculation.ResultProcessors;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Factory for calculation results processors
    /// </summary>
    internal interface ICalculationResultProcessorFactory
    {
        /// <summary>
        /// Creation of result processor on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of processor type</param>
        /// <returns>Created result processor instance</returns>
        ICalculationResultProcessor Create(string description);

        /// <summary>
        /// Returns result processor type on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of processor type</param>
        /// <returns>Result processor type</returns>
        Type GetTypeByDescription(string description);
    }
}
