/*
 * Declares one-way callbacks that push finished-job and progress notifications in batches. Each
 * batch is an array, so a single call carries many entries, and the sender gets no reply or fault
 * back.
 */
using System.ServiceModel;

namespace ValteMex.JobEngine
{
	[ServiceContract(Namespace=JobEngineConstants.ContractsNamespace2007, Name="JobSchedulerEvents")]
    public interface IJobSchedulerEvents
	{
        [OperationContract(Name="OnJobFinished", IsOneWay=true)]
        [NetDataContractFormat]
        void OnJobFinished(FinishedJobInfo[] jobFinishedInfo);

		[OperationContract(Name="OnJobProgress", IsOneWay=true)]
        [NetDataContractFormat]
		void OnJobProgress(JobProgress[] jobProgress);
	}
}
