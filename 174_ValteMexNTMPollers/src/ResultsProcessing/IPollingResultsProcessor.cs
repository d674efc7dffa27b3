/*
 * Contract for processing a whole bag of polling results in one call.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
    public interface IPollingResultsProcessor
    {
        void Process(List<NtmPollerResultWrapper> resultBag);
    }
}
