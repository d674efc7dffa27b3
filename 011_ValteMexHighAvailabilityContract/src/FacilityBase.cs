/*
 * Base for a monitored facility: it exposes its current configuration, accepts new configuration
 * and reports each monitoring check as an ActionExecutionResult.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{ 
    abstract public class FacilityBase
    {
        abstract public ConfigParameters ConfigParameters { get; }

        abstract public ActionExecutionResult Monitor();

        abstract public ActionExecutionResult SetConfigParameters(ConfigParameters configParams);
    }
}
