/*
 * Contract to run polling on a list of targets, filling a caller-supplied results list, and to
 * cancel a run.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Pollers.Execution
{
    public interface IPollingPlanExecutor
    {
        void Execute(List<RemoteTarget> targets, List<NtmPollerResultWrapper> resutsBag);

        void Cancel();
    }
}
