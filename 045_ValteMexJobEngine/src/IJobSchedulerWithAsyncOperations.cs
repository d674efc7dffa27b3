using System.ServiceModel;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// The scheduler's channel contract on the client: the synchronous operations and their
	/// Begin/End pairs on one channel.
	/// </summary>
	[ServiceContract(Namespace = JobEngineConstants.ContractsNamespace2007, Name = "JobScheduler")]
	public interface IJobSchedulerWithAsyncOperations : IJobScheduler, IJobSchedulerAsync
	{
	}
}
