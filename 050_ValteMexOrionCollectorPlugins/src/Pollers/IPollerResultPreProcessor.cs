/*
 * Contract for a step that processes one poller assignment's result, given its property bag and
 * data processing context, and exposes a description of itself.
 */
#region Using directives


using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
#endregion

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    public interface IPollerResultPreProcessor
    {
        void Process(PollerAssignment poller, PropertyBag bag, IDataProcessingContext context, PollerResultBase result);
        PollerResultPreProcessorDescription Description { get; }
    }
}
