/*
 * Declares the synchronous service contract through which clients schedule jobs, manage execution
 * engines and policies, and fetch or delete job results. The Guid returned by AddJob is the key
 * that RemoveJob, UpdateJob, CancelJob, GetJobResultStream and DeleteJobResult take afterwards.
 * Operations that list FaultContract types report those failures as typed faults, while the others
 * can only surface untyped faults. DeleteJobResult is one-way, so its caller gets neither a reply
 * nor a fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Xml;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
	[ServiceContract(Namespace = JobEngineConstants.ContractsNamespace2007, Name = "JobScheduler")]
    public interface IJobScheduler
	{

		/// <summary>
		/// Add job to scheduler
		/// </summary>
		/// <returns>returns the scheduled job identifier.</returns>
		[OperationContract(Name="AddJob")]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [FaultContract(typeof(MissingPluginFault))]
        [FaultContract(typeof(JobEngineConnectionFault))]
        Guid AddJob(ScheduledJob jobConfiguration);


		/// <summary>
		/// Unlike UpdateJob, RemoveJob declares no JobNotFoundFault, so an unknown id cannot come
		/// back as that typed fault.
		/// </summary>
		[OperationContract(Name="RemoveJob")]		
        void RemoveJob(Guid jobId);

		

        [OperationContract(Name="RemoveJobs")]
		void RemoveJobs(Guid[] jobIds);
		

		/// <summary>
		/// Updates job on JobScheduler
		/// </summary>
        [OperationContract(Name="UpdateJob")]
        [FaultContract(typeof(JobNotFoundFault))]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [FaultContract(typeof(MissingPluginFault))]
        [FaultContract(typeof(JobEngineConnectionFault))]
        void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately);

		

        /// <summary>
        /// Clear is scoped by a product namespace string rather than by a list of job ids.
        /// </summary>
        [OperationContract(Name = "Clear")]
        void Clear(string productNamespace);

		/// <summary>
		/// Gets the server public key.
		/// </summary>
		/// <returns>XML string containing RSA public key.</returns>
        [OperationContract(Name = "GetPublicKey")]
	    string GetPublicKey();

	    [OperationContract(Name="EnumerateScheduledJobs")]
        ScheduledJobInfo[] EnumerateScheduledJobs();

        /// <summary>
        /// Each engine is identified by its Uri in this and every later engine operation.
        /// </summary>
        [OperationContract(Name = "AddExecutionEngine")]
        void AddExecutionEngine(Uri executionEngineUri, bool enabled);

        [OperationContract(Name = "RemoveExecutionEngine")]
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        void RemoveExecutionEngine(Uri executionEngineUri);

        /// <summary>
        /// The wire operation name is the singular EnumerateExecutionEngine while the method name
        /// is plural, so clients that call by action name must use the singular form.
        /// </summary>
        [OperationContract(Name = "EnumerateExecutionEngine")]
        IList<ExecutionEngineInfo> EnumerateExecutionEngines();

        [OperationContract(Name = "SuspendExecutionEngine")]
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        void SuspendExecutionEngine(Uri executionEngineUri);

        [OperationContract(Name = "ResumeExecutionEngine")]
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        void ResumeExecutionEngine(Uri executionEngineUri);

        [OperationContract(Name="ExecutionEngineExists")]
        bool ExecutionEngineExists(Uri executionEngineUri);

        /// <summary>
        /// Policies travel as raw XmlElement values, whereas RemovePolicy and PolicyExists identify
        /// a policy by a string id.
        /// </summary>
        [OperationContract(Name = "AddPolicy")]
        void AddPolicy(XmlElement policy);

        [OperationContract(Name = "RemovePolicy")]
        void RemovePolicy(string policyId);

        [OperationContract(Name = "UpdatePolicy")]
        void UpdatePolicy(XmlElement policy);

        [OperationContract(Name = "EnumeratePolicies")]
        IList<XmlElement> EnumeratePolicies();

        [OperationContract(Name = "PolicyExists")]
        bool PolicyExists(string policyId);

        /// <summary>
        /// Result streams are addressed by job id plus a stream name, so a single job can expose
        /// several of them.
        /// </summary>
        [OperationContract(Name = "GetJobResultStream")]
        Stream GetJobResultStream(Guid jobId, string streamName);

        /// <summary>
        /// Deletes the job result.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        [OperationContract(Name = "DeleteJobResult", IsOneWay = true)]
        void DeleteJobResult(Guid jobId);

        [OperationContract(Name = "CancelJob")]
        void CancelJob(Guid jobId);

	}
}
