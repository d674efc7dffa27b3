/*
 * Lets callers outside the assembly create the internal calculation engine from a service
 * container and a logging configuration, receiving it through its interface.
 */
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation
{
    public static class CalculationEngineCreator
    {
        public static ICalculationEngine CreateNtmSpecificWithServices(GenericServiceContainer serviceContainer, TopologyLoggingConfiguration logsConfig)
        {
            return new CalculationEngine(serviceContainer, logsConfig);
        }
    }
}
