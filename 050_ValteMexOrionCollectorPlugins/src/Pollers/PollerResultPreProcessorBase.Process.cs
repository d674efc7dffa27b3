using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    public abstract partial class PollerResultPreProcessorBase<TRawResult>
    {
        /// <summary>
        /// Hands the result to the typed Process; a result of another type than TRawResult is
        /// refused by the cast.
        /// </summary>
        public void Process(PollerAssignment poller, PropertyBag bag, IDataProcessingContext context, PollerResultBase result)
        {
            Process(poller, bag, context, (TRawResult)result);
        }
    }
}
