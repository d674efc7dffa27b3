/*
 * Runs one topology poll as a plan, execute and process sequence, using a planner, executor and
 * results processor that callers assign through properties. One results list is shared:
 * PerformPolling passes it to the executor and ProcessResults hands it to the processor, so
 * ProcessResults should follow PerformPolling. CancelPolling asks the executor to stop and sets a
 * flag that makes both later calls return without doing anything.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Execution;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Pollers.ResultsProcessing;

namespace ValteMex.NTM.BusinessLayer.Polling
{
	internal class TopologyPollingBL
	{
		private static readonly Log log = new Log();

		/// <summary>
		/// Created once in the constructor and never cleared here, so anything the executor leaves
		/// in it is still there for later ProcessResults calls on this instance.
		/// </summary>
		private readonly List<NtmPollerResultWrapper> pollingResults;

		/// <summary>
		/// Never reset after CancelPolling sets it, so a canceled instance does no further planning
		/// or processing.
		/// </summary>
		private bool isCanceled;

		public IPollingPlanner Planner { get; set; }

		public IPollingPlanExecutor PlanExecutor { get; set; }

		public IPollingResultsProcessor ResultsProcessor { get; set; }

		public TopologyPollingBL()
		{
			this.pollingResults = new List<NtmPollerResultWrapper>();
		}

		public void PerformPolling()
		{
			if (this.isCanceled)
			{
				return;
			}
			if (this.Planner == null)
			{
				TopologyPollingBL.log.Error("Polling planner is not available");
				return;
			}
			if (this.PlanExecutor == null)
			{
				TopologyPollingBL.log.ErrorFormat("Polling plan executor is not available", new object[0]);
				return;
			}
			// The planned target list is counted for the debug log, then handed to the executor
			// together with the shared results list.
			var list = this.Planner.PlanPolling();
			TopologyPollingBL.log.Debug(string.Format("{0} targets will be polled", list.Count));
			this.PlanExecutor.Execute(list, this.pollingResults);
		}

		public void CancelPolling()
		{
			// The flag below is set even when no executor is assigned, so cancellation still
			// blocks later polling and processing.
			if (this.PlanExecutor != null)
			{
				this.PlanExecutor.Cancel();
			}
			this.isCanceled = true;
		}

		public void ProcessResults()
		{
			if (this.isCanceled)
			{
				return;
			}
			if (this.ResultsProcessor == null)
			{
				TopologyPollingBL.log.Error("Polling processor is not available.");
				return;
			}
			this.ResultsProcessor.Process(this.pollingResults);
		}
	}
}
