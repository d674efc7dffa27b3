using System;
using ValteMex.Orion.Topology.Common.CodeStructures;
using ValteMex.NTM.Pollers.Execution.Track;
using ValteMex.NTM.Pollers.DAL;
using ValteMex.NTM.Data.Storages;
using ValteMex.Logging;
using ValteMex.NTM.Data.Entities;
using ValteMex.NTM.Pollers.Exceptions;
using ValteMex.NTM.Pollers.Resources;

namespace ValteMex.NTM.Pollers.Execution
{
    /// <summary>
    /// Creates the default executor and passes the progress handler so it can report polling
    /// status.
    /// </summary>
    public static class NtmPollingPlanExecutorCreator
    {
        public static IPollingPlanExecutor CreateDefaultWithServicesAndProgress(GenericServiceContainer services, EventHandler<PollingStatusArgs> onPollingProgress)
        {
            return new NtmPollingPlanExecutor(services, onPollingProgress);
        }
    }
}
