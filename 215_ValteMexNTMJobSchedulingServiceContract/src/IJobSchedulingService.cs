using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using ValteMex.JobEngine;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;
using ValteMex.NTM.JobSchedulingService.Contract.Faults;

namespace ValteMex.NTM.JobSchedulingService.Contract
{
    /// <summary>
    /// The topology mapper's job scheduling service: discovery jobs scheduled on the job engine, their
    /// status, progress records and results.
    /// </summary>
    [ServiceContract(Namespace = WCFSettings.NTMServiceContractNamespace)]
    public interface IJobSchedulingService
    {
        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        Guid ScheduleJob(ScheduledJob job);

        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        IEnumerable<string> GetJobProgressRecords(Guid jobId, int startingIndex);

        [OperationContract]
        JobStatus GetJobStatus(Guid jobId);

        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        ScheduledJobResultBase GetJobResult(Guid jobId, bool cleanResults);

        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        IEnumerable<ScheduledJobResultBase> GetAllJobResults(Guid jobId);

        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        void CancelJob(Guid jobId);

        [OperationContract]
        void RemoveJobs(Guid[] jobIds);

        [OperationContract]
        void RemoveJobResults(Guid jobId);

        [OperationContract]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [FaultContract(typeof(JobNotFoundFault))]
        void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately);

        [OperationContract]
        Guid CopyScheduledJob(Guid jobId);

        [OperationContract]
        void AddLastHistoryRecord(Guid jobId, IEnumerable<DiscoveredNodeEntry> lstDiscoveredNodes, string password);

        [OperationContract]
        string GetPublicKey();
    }

    /// <summary>
    /// Streams a job's result file to a client on another machine.
    /// </summary>
    [ServiceContract(Namespace = WCFSettings.NTMServiceContractNamespace)]
    public interface IStreamedDataService
    {
        [OperationContract]
        [FaultContract(typeof(NTMJobsFault))]
        Stream GetStreamedData(Guid jobId, string filePath);
    }
}
