/*
 * Builds the default polling plan executor, an NtmPollingPlanExecutor made from the given service
 * container and progress handler, and returns it as IPollingPlanExecutor.
 */
using System;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Data.Storages;
using ValteMex.Logging;

namespace ValteMex.NTM.Pollers.Execution
{
    public static class NtmPollingPlanExecutorCreator
    {
        public static IPollingPlanExecutor CreateDefaultWithServicesAndProgress(GenericServiceContainer services, EventHandler<PollingStatusArgs> onPollingProgress)
        {
            return new NtmPollingPlanExecutor(services, onPollingProgress);
        }
    }
}
