/*
 * Supplies the integer interface type codes that the diagnostic cases treat as allowed.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration
{
    public interface ICalculationConfigurationProvider
    {
        IReadOnlyCollection<int> GetAllowedInterfaceTypes();
    }
}
