/*
 * A facility that can also be started and stopped, with each action taking parameters and
 * returning an ActionExecutionResult.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class ResourceBase : FacilityBase
    {
        abstract public ActionExecutionResult Start(ActionExecutionParameters parameters);

        abstract public ActionExecutionResult Stop(ActionExecutionParameters parameters);

        abstract public ActionExecutionResult Monitor(ActionExecutionParameters parameters);

        /// <summary>
        /// Satisfies the inherited parameterless Monitor by passing empty parameters, so subclasses
        /// implement only the parameterized form.
        /// </summary>
        override public ActionExecutionResult Monitor()
        {
            return Monitor(new ActionExecutionParameters());
        }
    }
}
