/*
 * Declares the asynchronous counterpart of the scheduler contract using the Begin/End pattern.
 * Each Begin method marked with AsyncPattern=true starts a call and returns an IAsyncResult. The
 * matching End method, which has no attribute of its own, takes that result, finishes the call,
 * and either yields the return value or rethrows a fault. Because the explicit operation names
 * keep the Begin prefix, the wire names differ from those of the synchronous contract. Only job
 * and result operations are covered here, not engines or policies.
 */
using System;
using System.IO;
using System.ServiceModel;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
	[ServiceContract(Namespace=JobEngineConstants.ContractsNamespace2007, Name="JobSchedulerAsync")]
    public interface IJobSchedulerAsync
	{
	    #region Async methods

		/// <summary>
		/// Add job to scheduler
		/// </summary>
        /// <returns>returns the scheduled job identifier.</returns>
		[OperationContract(Name="BeginAddJob", AsyncPattern=true)]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [FaultContract(typeof(MissingPluginFault))]
        [FaultContract(typeof(AgentConnectionFault))]
        IAsyncResult BeginAddJob(ScheduledJob jobConfiguration, AsyncCallback callback, object asyncState);	    
        /// <summary>
        /// Must receive the IAsyncResult from BeginAddJob and returns the new job id. Connection
        /// failures for add and update are declared as AgentConnectionFault here, not the
        /// JobEngineConnectionFault used by the synchronous contract.
        /// </summary>
        Guid EndAddJob(IAsyncResult result);

		[OperationContract(Name="BeginRemoveJob", AsyncPattern=true)]		
        IAsyncResult BeginRemoveJob(Guid jobId, AsyncCallback callback, object asyncState);
        void EndRemoveJob(IAsyncResult result);

        [OperationContract(Name="BeginRemoveJobs", AsyncPattern=true)]		
        IAsyncResult BeginRemoveJobs(Guid[] jobIds, AsyncCallback callback, object asyncState);
        void EndRemoveJobs(IAsyncResult result);

		/// <summary>
		/// Updates job on JobScheduler
		/// </summary>
		[OperationContract(Name="BeginUpdateJob", AsyncPattern=true)]
        [FaultContract(typeof(JobNotFoundFault))]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [FaultContract(typeof(MissingPluginFault))]
        [FaultContract(typeof(AgentConnectionFault))]
        IAsyncResult BeginUpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately , AsyncCallback callback, object asyncState);
        void EndUpdateJob(IAsyncResult result);

        [OperationContract(Name = "BeginClear", AsyncPattern = true)]
        IAsyncResult BeginClear(string productNamespace, AsyncCallback callback, object asyncState);
        void EndClear(IAsyncResult result);

		/// <summary>
		/// Gets the server public key.
		/// </summary>
		/// <returns>XML string containing RSA public key.</returns>
        [OperationContract(Name = "BeginGetPublicKey", AsyncPattern = true)]
	    IAsyncResult BeginGetPublicKey(AsyncCallback callback, object asyncState);
		string EndGetPublicKey(IAsyncResult result);

		/// <summary>
		/// enumerate scheduled jobs.
		/// </summary>		
		[OperationContract(Name="BeginEnumerateScheduledJobs", AsyncPattern=true)]
        IAsyncResult BeginEnumerateScheduledJobs(AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the job list for the BeginEnumerateScheduledJobs call whose IAsyncResult is
        /// passed in.
        /// </summary>
        ScheduledJobInfo[] EndEnumerateScheduledJobs(IAsyncResult result);

        [OperationContract(Name = "BeginGetJobResultStream", AsyncPattern = true)]
        IAsyncResult BeginGetJobResultStream(Guid jobId, string streamName, AsyncCallback callback, object asyncState);
        Stream EndGetJobResultStream(IAsyncResult result);

        /// <summary>
        /// Deletes the job result.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        [OperationContract(Name = "BeginDeleteJobResult", IsOneWay = true, AsyncPattern = true)]
        IAsyncResult BeginDeleteJobResult(Guid jobId, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The Begin operation is one-way, so completing it here reports no outcome from the
        /// service side.
        /// </summary>
        void EndDeleteJobResult(IAsyncResult result);

        [OperationContract(Name = "BeginCancelJob", AsyncPattern = true)]
        IAsyncResult BeginCancelJob(Guid jobId, AsyncCallback callback, object asyncState);
        void EndCancelJob(IAsyncResult result);

		#endregion

    }
}
