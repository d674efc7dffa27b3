/*
 * Base class for the Quartz jobs. Each job gets the job manager that
 * ActiveDiagnosticsServiceJobManager stored in the scheduler context under JobManagerName.
 */
#region Using Directives

using System.Data.SqlClient;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using Quartz;

using ValteMex.Administration.Contract.Logger;
using DiagnosticNode = ValteMex.Orion.ActiveDiagnostics.Contract.Results.DiagnosticNode;

#endregion

namespace ValteMex.Administration.ActiveDiagnosticsService.Jobs
{
    public abstract class BaseJob : IJob
    {
        public const string JobManagerName = "JobManager";

        public abstract void Execute(IJobExecutionContext context);

        protected static IActiveDiagnosticsServiceJobManager GetManager(IJobExecutionContext context)
        {
            // The as cast returns null when the entry is missing or is not an
            // IActiveDiagnosticsServiceJobManager. CleanDbJob, CleanTopologyDbJob and RunTestsJob
            // all skip their work in that case.
            return context.Scheduler.Context.Get(JobManagerName) as IActiveDiagnosticsServiceJobManager;
        }
    }
}
