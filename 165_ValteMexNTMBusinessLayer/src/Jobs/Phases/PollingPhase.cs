/*
 * Runs topology polling by building a TopologyPollingBL from planner, executor and
 * results-processor factories over the shared services. It polls first and then processes the
 * results, and the executor's progress goes to the handler given by the job.
 */
using System;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Polling;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Execution;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Jobs.Phases
{
    /// <summary>
    /// Class representing polling phase of job.
    /// </summary>
    internal class PollingPhase : TopologyJobPhase
    {
        /// <summary>
        /// Created under syncRoot and checked under it by Cancel, so Cancel acts only once the
        /// polling object exists.
        /// </summary>
        private TopologyPollingBL topologyBl;
        private readonly object syncRoot = new object();
        private readonly Log log = new Log();

        public PollingPhase(GenericServiceContainer services, Action<object, EventArgs> progressHandler): 
            base(services, progressHandler)
        {
        }

        public override void Execute()
        {
            log.Debug("Topology polling phase started.");

            lock (syncRoot)
            {
                topologyBl = new TopologyPollingBL
                {
                    Planner = NtmPollingPlanCreator.CreateDefaultWithServices(sharedServices),
                    PlanExecutor =
                        NtmPollingPlanExecutorCreator.CreateDefaultWithServicesAndProgress(sharedServices,
                                                                                           (args, eventargs) =>
                                                                                              progressHandler(args,
                                                                                                              eventargs)),
                    ResultsProcessor = NtmPollingResultsCreator.CreateDefaultWithServices(sharedServices)
                };
            }

            // Polling and result processing run outside the lock so that Cancel can reach
            // CancelPolling while they block. Results are processed only after polling returns.
            topologyBl.PerformPolling();
            topologyBl.ProcessResults();

            log.Debug("Topology polling phase successfully finished.");
        }

        public override void Cancel()
        {
            lock (syncRoot)
            {
                if (topologyBl != null)
                {
                    // A Cancel that comes before the polling object is created does nothing in
                    // this phase.
                    topologyBl.CancelPolling();
                }
            }
        }
    }
}
