/*
 * Returns a new internal NtmPollingResultsProcessor typed as the public interface; a null
 * container makes its constructor throw ArgumentNullException.
 */
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
    public static class NtmPollingResultsCreator
    {
        public static IPollingResultsProcessor CreateDefaultWithServices(GenericServiceContainer services)
        {
            return new NtmPollingResultsProcessor(services);
        }
    }
}
