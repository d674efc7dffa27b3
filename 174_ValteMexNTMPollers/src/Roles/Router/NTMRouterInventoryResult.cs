using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.Router
{
    /// <summary>
    /// The poller type list starts empty.
    /// </summary>
    public class NtmRouterInventoryResult : InventoryPollersResult
    {
        public NtmRouterInventoryResult()
        {
            Error = new ResultError(0);
            Outcome = ResultState.Unknown;
            PollerTypes = new List<string>(); // Here add any poller type that is required to get route table.
        }
    }
}
