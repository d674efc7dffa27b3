using System;

using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Jobs.Phases
{
    /// <summary>
    /// Abstract base class for phases in full topology job.
    /// </summary>
    public abstract class TopologyJobPhase
    {
        /// <summary>
        /// Container for phases' shared services.
        /// </summary>
        protected GenericServiceContainer sharedServices;
        /// <summary>
        /// Handler for reporting progress updates.
        /// </summary>
        protected Action<object, EventArgs> progressHandler;

        /// <summary>
        /// Executes current job phase. Blocking call.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Cancels current job phase.
        /// </summary>
        public abstract void Cancel();

        /// <summary>
        /// The container is shared by all phases of one job, so services added by the job are
        /// visible to every phase.
        /// </summary>
        protected TopologyJobPhase(GenericServiceContainer services, Action<object, EventArgs> progressHandler)
        {
            sharedServices = services;
            this.progressHandler = progressHandler;
        }
    }
}
