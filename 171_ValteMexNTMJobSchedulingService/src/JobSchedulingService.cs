/*
 * Exposes the WCF job scheduling contract as one shared service instance. It forwards job
 * creation, updates, cancellation and removal to a job engine reached through a client channel,
 * tracks each job's status in the JobStatusMonitor singleton and reads progress messages from
 * JobProgressMonitor. Job results are read, saved and removed through ScheduledJobResultFactory,
 * and result databases are SQLite files opened through DefaultStorage and
 * DirectDataAccessorsFactory. Every contract operation except GetPublicKey runs under one instance
 * lock, and most turn exceptions into FaultException<NTMJobsFault> for the client.
 */
namespace ValteMex.NTM.JobSchedulingService
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    using ValteMex.JobEngine;
    using ValteMex.Logging;
    using ValteMex.NTM.BusinessLayer.Models;
    using ValteMex.NTM.Common.Enums.Merging;
    using ValteMex.NTM.Common.Helpers;
    using ValteMex.NTM.Data;
    using ValteMex.NTM.Data.DAL.Discovery.Contracts;
    using ValteMex.NTM.Data.Models.Discovery;
    using ValteMex.NTM.Data.Storages;
    using ValteMex.NTM.JobSchedulingService.Contract;
    using ValteMex.NTM.JobSchedulingService.Contract.Enums;
    using ValteMex.NTM.JobSchedulingService.Contract.Faults;
    using ValteMex.NTM.JobSchedulingService.DAL;
    using ValteMex.Orion.Common;

    using InvalidScheduledJobException = JobEngine.Scheduling.InvalidScheduledJobException;

    /// <summary>
    /// One instance serves all callers, and ConcurrencyMode.Multiple lets WCF run their calls on it
    /// at the same time, so shared state here must be guarded by syncRoot.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class JobSchedulingService : Contract.IJobSchedulingService
    {
        /// <summary>
        /// Client channel to the job engine, created once in the constructor and shared by all
        /// calls. The engine assigns job ids and performs add, update, cancel and remove.
        /// </summary>
        private readonly IJobSchedulerWithAsyncOperations jobShedulingEngine;
        
        /// <summary>
        /// Builds the channel from the client endpoint named "schedulerClient" in the configuration
        /// file, so a missing endpoint makes construction of the service throw.
        /// </summary>
        private IJobSchedulerWithAsyncOperations MakeJobSchedulerChannel()
        {
            var jobSchedulerFactory = new ChannelFactory<IJobSchedulerWithAsyncOperations>("schedulerClient");
            return jobSchedulerFactory.CreateChannel();
        }

        private readonly Log log = new Log();
        private readonly JobsLogger jobsLogger = new JobsLogger();
        /// <summary>
        /// Held for the whole body of each locked operation, so those operations run one at a time.
        /// The lock is re-entrant, so RemoveJobs and CopyScheduledJob can call other operations on
        /// this instance without blocking themselves.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Runs once per host because of the single instance mode, and initializes the status
        /// monitor before any job is scheduled or queried.
        /// </summary>
        public JobSchedulingService()
        {
            this.jobShedulingEngine = this.MakeJobSchedulerChannel();

            JobStatusMonitor.Instance.Initialize();
        }

        /// <summary>
        /// Only writes a log entry; the engine channel is not called.
        /// </summary>
        public void StartScheduler()
        {
            this.log.Info("Engine started.");
        }

        public void ShutdownScheduler()
        {
            this.log.Info("Engine was shutted down.");
        }

        /// <summary>
        /// Sends the job to the engine and starts status tracking for the id the engine returns.
        /// Any failure, including one from the engine, reaches the client as an NTMJobsFault.
        /// </summary>
        public Guid ScheduleJob(ScheduledJob job)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("ScheduleJob {service}", this.log))
                {
                    try
                    {
                        // An empty or null address is replaced by the NamedPipeClientEndpoint app
                        // setting before the job is logged and sent, so the engine receives the
                        // filled-in value.
                        if (string.IsNullOrEmpty(job.NotificationAddress))
                        {
                            job.NotificationAddress = ConfigurationManager.AppSettings.Get("NamedPipeClientEndpoint");
                        }

                        this.jobsLogger.LogJob(job);

                        var scheduledJobId = this.jobShedulingEngine.AddJob(job);
                        // Monitoring starts only after the engine accepts the job. GetJobStatus
                        // reports Unknown for ids that were never monitored.
                        JobStatusMonitor.Instance.Monitor(scheduledJobId);

                        return scheduledJobId;
                    }
                    catch (Exception e)
                    {
                        this.log.Error("Unexpected error while scheduling job.", e);
                        var fault = new NTMJobsFault();
                        fault.SetFaultDetails(e);
                        throw new FaultException<NTMJobsFault>(fault, fault.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns progress messages from startingIndex to the end. For example, index 3 of 5
        /// stored messages gives the last two, and a job with no messages yields an empty list.
        /// </summary>
        public IEnumerable<string> GetJobProgressRecords(Guid jobId, int startingIndex)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("GetJobProgressRecords {service}", this.log))
                {
                    try
                    {
                        return JobProgressMonitor.GetProgressRecords(jobId, startingIndex);
                    }
                    catch (Exception e)
                    {
                        // A failed read, such as an index past the end, is swallowed with an empty
                        // list while the job is still monitored. It becomes an NTMJobsFault only
                        // for jobs the status monitor does not know.
                        if (!JobStatusMonitor.Instance.IsMonitored(jobId))
                        {
                            this.log.Error("Unexpected error while retrieving progress records.", e);
                            var fault = new NTMJobsFault();
                            fault.SetFaultDetails(e);
                            throw new FaultException<NTMJobsFault>(fault, fault.Message);
                        }

                        return new List<string>();
                    }
                }
            }
        }

        /// <summary>
        /// Unmonitored ids and any exception both produce JobStatus.Unknown. Problems show up only
        /// as info-level log entries, not as a fault.
        /// </summary>
        public JobStatus GetJobStatus(Guid jobId)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("GetJobStatus {service}", this.log))
                {
                    try
                    {
                        if (!JobStatusMonitor.Instance.IsMonitored(jobId))
                        {
                            return JobStatus.Unknown;
                        }

                        return JobStatusMonitor.Instance.GetJobStatus(jobId);
                    }
                    catch (Exception e)
                    {
                        this.log.InfoFormat("Can't get job status because of exception : {0}", e.Message);
                        return JobStatus.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the caller is remote, then asks a new ScheduledJobResultFactory for the
        /// latest result, passing cleanResults through unchanged.
        /// </summary>
        public ScheduledJobResultBase GetJobResult(Guid jobId, bool cleanResults)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("GetJobResult {service}", this.log))
                {
                    try
                    {
                        bool isRemote;
                        // With no operation context or no remote endpoint property, the call is
                        // treated as local. Otherwise CompareAddresses decides, and the remote
                        // endpoint is logged whatever it returns.
                        if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name))
                        {
                            isRemote = CompareAddresses(OperationContext.Current.Host.BaseAddresses, OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty);

                            this.log.InfoFormat("Working with remote endpoint. RemoteEndpoint: {0}", OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name].ToString());
                        }
                        else
                        {
                            isRemote = false;
                            this.log.Info("Working with local endpoint");
                        }

                        var scheduledJobResultFactory = new ScheduledJobResultFactory();

                        return scheduledJobResultFactory.GetLatestJobResult(isRemote, jobId, cleanResults);
                    }
                    catch (Exception e)
                    {
                        this.log.Error("Unexpected error while retrieving job results.", e);
                        var fault = new NTMJobsFault();
                        fault.SetFaultDetails(e);
                        throw new FaultException<NTMJobsFault>(fault, fault.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same remote detection as GetJobResult but returns every stored result for the
        /// job instead of only the latest.
        /// </summary>
        public IEnumerable<ScheduledJobResultBase> GetAllJobResults(Guid jobId)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("GetAllJobResults {service}", this.log))
                {
                    try
                    {
                        bool isRemote;
                        if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name))
                        {
                            isRemote = CompareAddresses(
                                OperationContext.Current.Host.BaseAddresses,
                                OperationContext.Current.IncomingMessageProperties[
                                    RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty);

                            this.log.InfoFormat(
                                "Working with remote endpoint. RemoteEndpoint: {0}",
                                OperationContext.Current.IncomingMessageProperties[
                                    RemoteEndpointMessageProperty.Name].ToString());
                        }
                        else
                        {
                            isRemote = false;
                            this.log.Info("Working with local endpoint");
                        }

                        var scheduledJobResultFactory = new ScheduledJobResultFactory();

                        return scheduledJobResultFactory.GetAllJobResults(isRemote, jobId);
                    }
                    catch (Exception e)
                    {
                        this.log.Error("Unexpected error while retrieving collection of job results.", e);
                        var fault = new NTMJobsFault();
                        fault.SetFaultDetails(e);
                        throw new FaultException<NTMJobsFault>(fault, fault.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The engine cancels first. The status is reset to Unknown only for monitored jobs and
        /// only after the engine call succeeds, so a failed cancel leaves the tracked status
        /// unchanged.
        /// </summary>
        public void CancelJob(Guid jobId)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("CancelJob {service}", this.log))
                {
                    try
                    {
                        this.jobShedulingEngine.CancelJob(jobId);

                        if (JobStatusMonitor.Instance.IsMonitored(jobId))
                        {
                            JobStatusMonitor.Instance.UpdateStatus(jobId, JobStatus.Unknown);
                        }
                    }
                    catch (Exception e)
                    {
                        this.log.Error("Unexpected error while cancelling job.", e);
                        var fault = new NTMJobsFault();
                        fault.SetFaultDetails(e);
                        throw new FaultException<NTMJobsFault>(fault, fault.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Processes ids in order and does no fault translation of its own. A failure on one id
        /// stops the loop, leaving earlier ids removed and later ones untouched.
        /// </summary>
        public void RemoveJobs(Guid[] jobIds)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("RemoveJobs {service}", this.log))
                {
                    foreach (var jobId in jobIds)
                    {
                        // Results are read before the engine removes the job, so the file names of
                        // local results are known. This re-enters GetAllJobResults under the same
                        // lock, and its NTMJobsFault ends the whole call.
                        var jobResults = this.GetAllJobResults(jobId);

                        if (jobResults != null)
                        {
                            foreach (var result in jobResults)
                            {
                                // Only local results carry a file name that is deleted here; other
                                // result kinds have no file removed by this loop.
                                if (result is ScheduledJobLocalResult localResult)
                                {
                                    FileHelper.RemoveFile(localResult.FileName);
                                }
                            }
                        }

                        this.jobShedulingEngine.RemoveJob(jobId);

                        // Monitored ids are set to Unknown, as CancelJob does, so status queries
                        // return Unknown for the removed job.
                        if (JobStatusMonitor.Instance.IsMonitored(jobId))
                        {
                            JobStatusMonitor.Instance.UpdateStatus(jobId, JobStatus.Unknown);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the job's stored results through the factory without changing the job or its
        /// tracked status. Errors propagate untranslated.
        /// </summary>
        public void RemoveJobResults(Guid jobId)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("RemoveJobResults {service}", this.log))
                {
                    var scheduledJobResultFactory = new ScheduledJobResultFactory();
                    scheduledJobResultFactory.RemoveJobResultsByJobId(jobId);
                }
            }
        }

        /// <summary>
        /// Status is set to Pending before the engine call, so if the engine rejects the update,
        /// the tracked status stays Pending.
        /// </summary>
        public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("UpdateJob {service}", this.log))
                {
                    try
                    {
                        if (string.IsNullOrEmpty(job.NotificationAddress))
                        {
                            job.NotificationAddress = ConfigurationManager.AppSettings.Get("NamedPipeClientEndpoint");
                        }

                        if (JobStatusMonitor.Instance.IsMonitored(jobId))
                        {
                            JobStatusMonitor.Instance.UpdateStatus(jobId, JobStatus.Pending);
                        }

                        this.jobShedulingEngine.UpdateJob(jobId, job, executeImmediately);
                    }
                    catch (InvalidScheduledJobException e)
                    {
                        this.log.Error("Invalid scheduled job.", e);
                        throw new FaultException<InvalidScheduledJobFault>(new InvalidScheduledJobFault(), e.Message);
                    }
                    catch (JobNotFoundException e)
                    {
                        this.log.Error("Job was not found.", e);
                        throw new FaultException<JobNotFoundFault>(new JobNotFoundFault(e.JobID), "The specified job to update was not found");
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new job from the stored definition of jobId and returns the new id. The copy
        /// is scheduled and cancelled straight away, and its status, which CancelJob sets to
        /// Unknown, is then set to Pending.
        /// </summary>
        public Guid CopyScheduledJob(Guid jobId)
        {
            lock (this.syncRoot)
            {
                using (TimingHelper.TrackExecutionTime("CopyScheduledJob {service}", this.log))
                    {
                        var scheduledJobHelper = new ScheduledJobHelper();
                        var scheduledJob = scheduledJobHelper.GetScheduledJobById(jobId);

                        // The stored configuration must be decompressed before its XML can be read
                        // for the discovery saving mode.
                        scheduledJob.Job.Decompress();
                        var jobConfiguration = SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(scheduledJob.Job.JobDetailConfiguration);

                        // An empty cron expression is turned into null before the job is scheduled
                        // again.
                        if (scheduledJob.CronExpression.Equals(string.Empty))
                        {
                            scheduledJob.CronExpression = null;
                        }

                        // Both calls re-enter the held lock and may throw an NTMJobsFault, which
                        // leaves this method before any result is copied.
                        var scheduledJobId = this.ScheduleJob(scheduledJob);
                        this.CancelJob(scheduledJobId);

                        JobStatusMonitor.Instance.UpdateStatus(scheduledJobId, JobStatus.Pending);

                        try
                        {
                            // Results are carried over only when the saving mode is
                            // ReplaceWithLatestDiscoveryResult and the latest result of the source
                            // job is a local one; otherwise the copy gets no result here.
                            if (jobConfiguration.DiscoveryPhaseConfiguration.DiscoverySavingMode.Equals(DiscoverySavingMode.ReplaceWithLatestDiscoveryResult))
                            {
                                var scheduledJobResultFactory = new ScheduledJobResultFactory();
                                if (scheduledJobResultFactory.GetLatestJobResult(false, jobId, false) is ScheduledJobLocalResult scheduledJobResult)
                                {
                                    var latestFileName = scheduledJobResult.FileName;
                                    var latestResPwd = scheduledJobResult.Password;

                                    // The copy goes in the same directory as the source file under
                                    // a new GUID name, so the new job does not share the source
                                    // result file.
                                    var newFileName = Path.Combine(Path.GetDirectoryName(latestFileName), string.Format("{0}.{1}", Guid.NewGuid(), Path.GetExtension(latestFileName)));
                                    File.Copy(latestFileName, newFileName);

                                    using (var memoryStream = new MemoryStream())
                                    {
                                        var result = new FullTopologyJobResult(newFileName, latestResPwd);
                                        var formatter = new DataContractSerializer(typeof(FullTopologyJobResult));
                                        formatter.WriteObject(memoryStream, result);

                                        // The serialized FullTopologyJobResult, holding the copied
                                        // path and the source password, is saved as a result of
                                        // the new job id.
                                        scheduledJobResultFactory.SaveJobResults(scheduledJobId, memoryStream.ToArray());
                                    }

                                    using (var newConnectionProvider = new SQLiteConnectionProvider(newFileName, string.Empty, () => latestResPwd))
                                    {
                                        var newStrategy = new DefaultStorage(newConnectionProvider);
                                        var newDataAccessorsFactory = new DirectDataAccessorsFactory();
                                        newDataAccessorsFactory.Initialize(newStrategy);
                                        // Discovery history is cleared only in the copied file;
                                        // the source job's database keeps its history.
                                        newDataAccessorsFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>().DeleteDiscoveryHistory();
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures while copying results are only logged, and the new job id
                            // is still returned, possibly with no result attached.
                            this.log.Error("Unexpected error while creating copy of a scheduled job.", e);
                        }

                        return scheduledJobId;
                    }
            }
        }

        /// <summary>
        /// Stores the given nodes in a new password-protected SQLite file under MapfilesStorage,
        /// then saves a serialized FullTopologyJobResult pointing to that file as a result of
        /// jobId.
        /// </summary>
        public void AddLastHistoryRecord(Guid jobId, IEnumerable<DiscoveredNodeEntry> lstDiscoveredNodes, string password)
        {
            lock (this.syncRoot)
            {
                try
                {
                    var strTempFileName = Path.Combine(
                        ConfigurationManager.AppSettings.Get("MapfilesStorage"),
                        string.Format("{0}.db", Guid.NewGuid().ToString()));

                    var dbScriptLocation = ConfigurationManager.AppSettings.Get("DBScriptLocation");

                    using (var connectionProvider = new SQLiteConnectionProvider(strTempFileName, dbScriptLocation, () => password))
                    {
                        // The database is created from the script at DBScriptLocation before the
                        // storage layer and accessors are set up on it.
                        connectionProvider.CreateTargetDatabase();
                        var strategy = new DefaultStorage(connectionProvider);
                        var dataAccessorsFactory = new DirectDataAccessorsFactory();
                        dataAccessorsFactory.Initialize(strategy);
                        // ToList enumerates the node sequence here, inside the try block, so an
                        // enumeration failure is caught and logged like any other.
                        dataAccessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(lstDiscoveredNodes.ToList());
                    }

                    byte[] serializedResult;

                    using (var memoryStream = new MemoryStream())
                    {
                        var result = new FullTopologyJobResult(strTempFileName, password);
                        var formatter = new DataContractSerializer(typeof(FullTopologyJobResult));
                        formatter.WriteObject(memoryStream, result);

                        serializedResult = memoryStream.ToArray();
                    }

                    var scheduledJobResultFactory = new ScheduledJobResultFactory();
                    scheduledJobResultFactory.SaveJobResults(jobId, serializedResult);
                }
                catch (Exception e)
                {
                    // Any failure is logged and swallowed, so the caller gets no fault.
                    this.log.Error("Unexpected error while adding history record.", e);
                }
            }
        }

        /// <summary>
        /// Passes straight to the engine channel without taking the lock or translating exceptions.
        /// </summary>
        public string GetPublicKey()
        {
            return this.jobShedulingEngine.GetPublicKey();
        }

        private static bool CompareAddresses(IEnumerable<Uri> baseAddresses, RemoteEndpointMessageProperty remoteEndpointMessageProperty)
        {
            return baseAddresses.All(baseAddress => !baseAddress.ToString().Contains(remoteEndpointMessageProperty.Address));
        }

    }

    /// <summary>
    /// Implements ILicenseValidator with a VerifyLicense that returns without checking anything.
    /// </summary>
    public class LicenseValidator : ILicenseValidator
    {
        public void VerifyLicense()
        {
        }
    }
}
