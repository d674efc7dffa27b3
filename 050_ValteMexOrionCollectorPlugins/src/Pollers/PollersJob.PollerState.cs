/*
 * Gives a poller, during its initialization, a service provider scoped to one execution record.
 * Saved state is read, written and cleared through the job's state service under the record's
 * UniqueID. The configs' "PollerType:SettingID" keys are joined with "|", so a record with configs
 * X:5 and X:7 uses "X:5|X:7". Progress updates are serialized to XML and passed to the host's job
 * progress service.
 */
using System.Linq;
using ValteMex.JobEngine;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    internal class PollerServiceProvider : System.IServiceProvider, IPollerStateService, IPollerProgressService
    {
        private readonly PollersJob job;
        private readonly PollersExecutionPlan.ExecutionRecord pollerPlan;

        public PollerServiceProvider(PollersJob job, PollersExecutionPlan.ExecutionRecord pollerPlan)
        {
            if (job == null)
                throw new System.ArgumentNullException("job");
            if (pollerPlan == null)
                throw new System.ArgumentNullException("pollerPlan");

            this.job = job;
            this.pollerPlan = pollerPlan;
        }

#region IServiceProvider implementation
        /// <summary>
        /// The provider itself implements both supported services, so it returns itself; any other
        /// type throws NotSupportedException rather than returning null.
        /// </summary>
        public object GetService(System.Type serviceType)
        {
            if (serviceType == typeof(IPollerStateService))
                return this;
            if (serviceType == typeof(IPollerProgressService))
                return this;

            throw new System.NotSupportedException(string.Format("Service {0} not supported", serviceType));
        }
#endregion

#region IPollerStateService implementation
        public System.IO.Stream OpenRead()
        {
            return job.StateService.OpenRead(pollerPlan.UniqueID);
        }

        public System.IO.Stream OpenWrite()
        {
            return job.StateService.OpenWrite(pollerPlan.UniqueID);
        }

        public void Clear()
        {
            job.StateService.ClearState(pollerPlan.UniqueID);
        }
#endregion

#region IPollerProgressService implementation
        /// <summary>
        /// Progress carries a single assignment, so the record must hold exactly one config: zero
        /// throws InvalidOperationException and two or more (a grouped record) throw
        /// NotImplementedException. The progress type comes from the poller's description.
        /// </summary>
        public void UpdateProgress(PollerResultBase progress)
        {
            if (progress == null)
                throw new System.ArgumentNullException("progress");
            if (pollerPlan.PollerConfigs.Count == 0)
                throw new System.InvalidOperationException("Update progress requires poller configuration.");
            if (pollerPlan.PollerConfigs.Count != 1)
                throw new System.NotImplementedException("Update progress is not supported for grouped pollers.");
            PollersJobProgress progressInfo = new PollersJobProgress
            {
                PollerProgress = progress,
                PollerProgressType = pollerPlan.Poller.Description.ProgressType,
                PollerAssignment = pollerPlan.PollerConfigs.First().Assignment,
            };

            job.Host.GetHostService<IJobProgressService>().UpdateProgress(progressInfo.ToXmlString());
        }
#endregion
    }
}
