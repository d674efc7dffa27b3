/*
 * Contract for producing the list of remote targets to poll.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Pollers.Planning
{
    public interface IPollingPlanner
    {
        List<RemoteTarget> PlanPolling();
    }
}
