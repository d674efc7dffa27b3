/*
 * Receives the job engine's progress and completion callbacks and turns each finished job into a
 * stored result and a job status. Completion flows from OnJobFinished through SaveJobResults,
 * which writes role statistics (WriteStats), runs ApplyMegring and then inserts the output bytes
 * into the results store at DBPath. ApplyMegring reads the job definition from JobDbPath. For
 * full-topology jobs in Merge mode it writes discovery history into the new topology database, and
 * in doing so it deletes the previous stored result. Both paths are read once in the static
 * constructor. The runningJobs set is shared by both callbacks and is only touched under syncLock.
 */
namespace ValteMex.NTM.JobSchedulingService
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.Common;
    using System.Linq;
    using System.Text;

    using ValteMex.Logging;
    using ValteMex.NTM.BusinessLayer.Jobs;
    using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
    using ValteMex.NTM.BusinessLayer.Models;
    using ValteMex.NTM.Common.Enums;
    using ValteMex.NTM.Common.Enums.Merging;
    using ValteMex.NTM.Data;
    using ValteMex.NTM.Data.DAL.Discovery.Contracts;
    using ValteMex.NTM.Data.Models;
    using ValteMex.NTM.Data.Models.Discovery;
    using ValteMex.NTM.Data.Storages;
    using ValteMex.NTM.JobSchedulingService.Contract;
    using ValteMex.NTM.JobSchedulingService.Contract.Enums;
    using ValteMex.NTM.JobSchedulingService.DAL;
    using ValteMex.NTM.JobSchedulingService.Models;
    using ValteMex.Orion.Common;
    using ValteMex.JobEngine;
    using ValteMex.Net.ApplicationImprovementProgramLibrary;
    using System.ServiceModel;
    using System.IO;
    using static System.Environment;

    using JobResult = ValteMex.NTM.JobSchedulingService.Models.JobResult;

    /// <summary>
    /// Implementation of the <see cref="IJobSchedulerEvents"/>
    /// </summary>
    public class SchedulerEventsListenerService : IJobSchedulerEvents
    {
        /// <summary>
        /// The DB path
        /// Needs to be stored with the instlalation, so it would not get wiped out when installing the new plugin
        /// </summary>
        internal static readonly string DBPath;
        /// <summary>
        /// Path of the job engine's scheduling database under the common application data folder.
        /// ApplyMegring looks up scheduled job definitions here, while results go to DBPath.
        /// </summary>
        private static readonly string JobDbPath;

        /// <summary>
        /// The Log
        /// </summary>
        private static readonly Log Log = new Log();


        /// <summary>
        /// All reads and writes of runningJobs take this lock, because both callback methods change
        /// the set.
        /// </summary>
        private static readonly object syncLock = new object();
        /// <summary>
        /// IDs of full-topology jobs that have reported progress and not yet finished. A job is
        /// added once, so "Discovery Started" is recorded once per run.
        /// </summary>
        private static readonly HashSet<Guid> runningJobs = new HashSet<Guid>();

        /// <summary>
        /// Initializes static members of the <see cref="SchedulerEventsListenerService"/> class.
        /// </summary>
        static SchedulerEventsListenerService()
        {
            var connectionString = ConfigurationManager.AppSettings.Get("ConnectionString");
            // Keeps everything after the first '=' of the connection string, so "Data
            // Source=C:\r.db" yields "C:\r.db". With no '=' IndexOf gives -1 and the whole string
            // is kept.
            DBPath = connectionString.Substring(connectionString.IndexOf('=') + 1);
            JobDbPath =  Path.Combine(GetFolderPath(SpecialFolder.CommonApplicationData),
               Path.Combine("ValteMex", "JobEngine.v2", "Data", "JobEngine35.db"));
            Log.InfoFormat("Job execution results will be stored into JE storage : {0}", DBPath);
            Log.InfoFormat("Job execution schedule will be stored into JE storage : {0}", JobDbPath);
        }

        /// <summary>
        /// The job finished.
        /// </summary>
        /// <param name="jobFinishedInfo">
        /// The jobInfo.
        /// </param>
        public void OnJobFinished(FinishedJobInfo[] jobFinishedInfo)
        {
            // Each entry has its own try/catch/finally, so one job's failure does not stop the
            // rest of the batch.
            foreach (var finishedJobInfo in jobFinishedInfo)
            {
                try
                {
                    lock (syncLock)
                    {
                        // Removing the ID on completion lets a later run of the same scheduled job
                        // record "Discovery Started" again.
                        if (runningJobs.Contains(finishedJobInfo.ScheduledJobId))
                        {
                            runningJobs.Remove(finishedJobInfo.ScheduledJobId);
                        }
                    }

                    // A job counts as failed if the engine says so or if its output deserializes
                    // as a JobFailedResult. Short-circuiting skips that check when the state is
                    // already Failed.
                    if (finishedJobInfo.Result.State == JobState.Failed || TryRecognizeFailure(finishedJobInfo))
                    {
                        StatStorage.WriteFromService("NTM", "Job Failed");
                        // Throwing sends control to the JobFailedException handler, which sets the
                        // Failed status. The output is then never saved.
                        throw new JobFailedException(finishedJobInfo.Result.Error);
                    }

                    if (finishedJobInfo.Result.State == JobState.Canceled)
                    {
                        StatStorage.WriteFromService("NTM", "Job Cancelled");
                    }

                    // Output of a cancelled job is never stored. Any other job is saved only when
                    // it produced output.
                    if (finishedJobInfo.Result.State != JobState.Canceled)
                    {
                        // Saving job result.
                        if (finishedJobInfo.Result.Output != null)
                        {
                            SaveJobResults(finishedJobInfo);
                            StatStorage.WriteFromService("NTM", "Job Finished");
                        }
                    }

                    // update status only if job not cancelled, otherwise this status will be already in db
                    if (JobStatusMonitor.Instance.IsMonitored(finishedJobInfo.ScheduledJobId) &&
                        JobStatusMonitor.Instance.GetJobStatus(finishedJobInfo.ScheduledJobId) != JobStatus.Cancelled)
                    {
                        JobStatusMonitor.Instance.UpdateStatus(finishedJobInfo.ScheduledJobId, JobStatus.Finished);
                    }
                }
                catch (JobFailedException ex)
                {
                    Log.Error(string.Format("Job failed. Job ID - {0}", finishedJobInfo.ScheduledJobId), ex);
                    JobStatusMonitor.Instance.UpdateStatus(finishedJobInfo.ScheduledJobId, JobStatus.Failed);
                }
                catch (DbException e)
                {
                    Log.Error(string.Format("Job results storing failed. Job ID - {0}", finishedJobInfo.ScheduledJobId), e);
                    JobStatusMonitor.Instance.UpdateStatus(finishedJobInfo.ScheduledJobId, JobStatus.Failed);
                }
                catch (Exception ex)
                {
                    Log.Error(string.Format("Job results storing failed. Job ID - {0}", finishedJobInfo.ScheduledJobId), ex);
                    JobStatusMonitor.Instance.UpdateStatus(finishedJobInfo.ScheduledJobId, JobStatus.Failed);
                }
                finally
                {
                    // Progress records are cleared whatever the outcome, including failure and
                    // cancellation.
                    JobProgressMonitor.ClearProgressRecords(finishedJobInfo.ScheduledJobId);
                }
            }
        }

        /// <summary>
        /// Wraps the output in a JobResult stamped with the current time only to test
        /// deserialization. The deserialized failure object is discarded and only the bool is used.
        /// </summary>
        private bool TryRecognizeFailure(FinishedJobInfo finishedJobInfo)
        {
            var result = new JobResult(finishedJobInfo.ScheduledJobId, finishedJobInfo.Result.Output, DateTime.Now);
            return ScheduledJobResultFactory.IsFailureResult(result, out var failResult);
        }

        /// <summary>
        /// The save job results.
        /// </summary>
        /// <param name="finishedJobInfo">
        /// The finished job info.
        /// </param>
        private void SaveJobResults(FinishedJobInfo finishedJobInfo)
        {
            // The insert goes to the results store at DBPath. It happens after merging, so the
            // current output is not yet stored while ApplyMegring looks for the previous result.
            using (var connectionProvider = new SQLiteConnectionProvider(
                DBPath,
                string.Empty,
                () => string.Empty))
            {
                // Statistics are read from the new topology file before ApplyMegring adds history
                // to it.
                WriteStats(finishedJobInfo);
                // The bytes returned are the unchanged Output. Merging only changes the topology
                // database that the output points to.
                var result = this.ApplyMegring(finishedJobInfo, connectionProvider);

                var dataAccessor = new JobResultsDAL(connectionProvider);
                dataAccessor.InsertJobResult(finishedJobInfo.ScheduledJobId, result);
            }
        }

        /// <summary>
        /// The job progress.
        /// </summary>
        /// <param name="jobProgress">
        /// The job progress.
        /// </param>
        public void OnJobProgress(JobProgress[] jobProgress)
        {
            // Errors are caught per entry and only logged, so one bad progress record does not
            // block the others or reach the caller.
            foreach (var jobInfo in jobProgress)
            {
                try
                {
                    lock (syncLock)
                    {
                        // The progress State is compared with the FullTopologyJob type name. Only
                        // the first matching report of a run adds the ID and writes the stat.
                        if (jobInfo.State == typeof(FullTopologyJob).Name && !runningJobs.Contains(jobInfo.JobId))
                        {
                            runningJobs.Add(jobInfo.JobId);
                            StatStorage.WriteFromService("NTM", "Discovery Started");
                        }
                    }

                    // Every progress report sets InProgress and records its progress value,
                    // whatever the job type.
                    JobStatusMonitor.Instance.UpdateStatus(jobInfo.JobId, JobStatus.InProgress);
                    JobProgressMonitor.AddProgressRecord(jobInfo.JobId, jobInfo.Progress);

                }
                catch (Exception e)
                {
                    Log.Error("Unexpected exception on job progress reporting.", e);
                }
            }
        }

        /// <summary>
        /// Applying merging functionality over job results.
        /// </summary>
        /// <param name="finishedJobInfo">Job result.</param>
        /// <param name="connectionProvider">Connection provider for NTM job storage.</param>
        /// <returns>Modified job result.</returns>
        private byte[] ApplyMegring(FinishedJobInfo finishedJobInfo, SQLiteConnectionProvider connectionProvider)
        {
            // newResult is never reassigned, so every path returns the incoming output. The
            // method's work is its side effects on the topology databases.
            var newResult = finishedJobInfo.Result.Output;
            var jobResult = new JobResult(finishedJobInfo.ScheduledJobId, finishedJobInfo.Result.Output, DateTime.Now);
            using (var schedulingConnectionProvider = new SQLiteConnectionProvider(
                   JobDbPath,
                   string.Empty,
                   () => string.Empty))
            {
                ScheduledJobDAL scheduledJobDAL = new ScheduledJobDAL(schedulingConnectionProvider);
                var scheduledJob = scheduledJobDAL.GetScheduledJobById(jobResult.JobId);

                // Merging applies only to jobs whose stored definition lies in FullTopologyJob's
                // namespace. A missing job and a job of another namespace both reach the else
                // branch.
                if (scheduledJob != null && scheduledJob.Job.JobNamespace.Equals(typeof(FullTopologyJob).Namespace))
                {
                    Log.InfoFormat("Started merging the job results into NTM Map {0}", jobResult.JobId);

                    //Determining the job typeString
                    if (ScheduledJobResultFactory.IsFullTopologyResult(jobResult, out var newTopologyResult))
                    {
                        // Decompress is called before JobDetailConfiguration is parsed as a
                        // FullTopologyJobConfiguration to read the saving mode.
                        scheduledJob.Job.Decompress();
                        var savingMode =
                            (DiscoverySavingMode)SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(scheduledJob.Job.JobDetailConfiguration).DiscoveryPhaseConfiguration.DiscoverySavingMode;
                        using (
                            var newTopologyConnectionProvider =
                                new SQLiteConnectionProvider(newTopologyResult.FullPath, string.Empty, newTopologyResult.GetPassword))
                        {
                            var storage = new DefaultStorage(newTopologyConnectionProvider);
                            var accessorsFactory = new DirectDataAccessorsFactory();
                            accessorsFactory.Initialize(storage);

                            // Only Merge mode changes the new topology database. Other modes leave
                            // it as the job wrote it.
                            if (savingMode.Equals(DiscoverySavingMode.Merge))
                            {
                                var factory = new ScheduledJobResultFactory();
                                // Since the current result is not stored yet, this returns the
                                // previous run's result. Passing false yields a local result with
                                // FileName and decrypted Password. cleanResults: true deletes that
                                // previous row from the results store.
                                var latestJob = factory.GetLatestJobResult(false, jobResult.JobId, cleanResults: true);
                                //Merging the job typeString if previous discovery result found
                                if (latestJob != null)
                                {
                                    using (
                                        var oldTopologyConnectionProvider =
                                            new SQLiteConnectionProvider((latestJob as ScheduledJobLocalResult).FileName, string.Empty, () => (latestJob as ScheduledJobLocalResult).Password))
                                    {
                                        var oldStorage = new DefaultStorage(oldTopologyConnectionProvider);
                                        var oldAccessorsFactory = new DirectDataAccessorsFactory();
                                        oldAccessorsFactory.Initialize(oldStorage);

                                        // Copies all history records from the previous topology
                                        // database and appends a shallow-merge summary comparing
                                        // the new and old databases. Everything is then inserted
                                        // into the new database, so history carries forward from
                                        // run to run.
                                        var records =
                                            oldAccessorsFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>()
                                                .GetAllDiscoveryHistory();
                                        var service = new ShallowMerging(newTopologyConnectionProvider, oldTopologyConnectionProvider);
                                        records.Add(service.GetShallowResults());

                                        accessorsFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>()
                                            .InsertMany(records);
                                    }

                                    // Returning here skips the first-merge record below, which is
                                    // only written when no previous result exists.
                                    return newResult;
                                }


                                // merging job typeString if current user just started to use ntm or turned on automatic merging.
                                var nodes =
                                    accessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>()
                                        .GetAllNodes()
                                        .ToList();
                                // With no earlier result, a single history record is built from
                                // every node of the new topology under a fresh profile named
                                // "FirstAutomaticMerge".
                                var firstMergeProfile = new JobProfile
                                {
                                    Id = Guid.NewGuid(),
                                    Name = "FirstAutomaticMerge"
                                };
                                accessorsFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>()
                                    .Insert(MergeHelper.GenerateHistoryRecord(firstMergeProfile, nodes));
                            }
                        }
                    }
                }
                else
                {
                    // This warning is logged both when no scheduled job exists and when the job
                    // belongs to another namespace.
                    Log.WarnFormat("No scheduled job found {0}", jobResult.JobId);
                }
            }


            return newResult;
        }

        /// <summary>
        /// Runs only when the output deserializes as a full-topology result whose file exists. It
        /// records node counts and a per-role summary from that topology database.
        /// </summary>
        private void WriteStats(FinishedJobInfo finishedJobInfo)
        {
            FullTopologyJobResult topologyResult;
            if (ScheduledJobResultFactory.IsFullTopologyResult(new JobResult(finishedJobInfo.ScheduledJobId, finishedJobInfo.Result.Output, DateTime.Now), out topologyResult))
            {
                using (var newTopologyConnectionProvider =
                    new SQLiteConnectionProvider(topologyResult.FullPath, string.Empty, topologyResult.GetPassword))
                {
                    var storage = new DefaultStorage(newTopologyConnectionProvider);
                    var accessorsFactory = new DirectDataAccessorsFactory();
                    accessorsFactory.Initialize(storage);

                    var nodes = accessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>()
                        .GetAllNodes();

                    var dict = new Dictionary<NodeRole, int>();
                    StringBuilder sb = new StringBuilder();
                    foreach (var discoveredNode in nodes)
                    {
                        // A node with several roles is counted once under each of them.
                        foreach (var nodeRole in discoveredNode.Roles)
                        {
                            if (!dict.ContainsKey(nodeRole))
                            {
                                dict.Add(nodeRole, 0);
                            }

                            dict[nodeRole]++;
                        }
                    }

                    foreach (var d in dict)
                    {
                        // For nodes with roles {Router, Switch} and {Router}, the summary is "Role
                        // - Router, Nodes - 2;Role - Switch, Nodes - 1;".
                        sb.Append($"Role - {d.Key}, Nodes - {d.Value};");
                    }

                    // "Discovered" leaves out nodes whose only role is None, while "Calculated"
                    // counts every node. Nodes {None}, {None} and {Router} give 1 and 3.
                    StatStorage.WriteFromService("NTM", "Count Of Discovered Nodes", nodes.Count(n => !(n.Roles.Count == 1 && n.Roles[0] == NodeRole.None)));
                    StatStorage.WriteFromService("NTM", "Count Of Calculated Nodes", nodes.Count);
                    StatStorage.WriteFromService("NTM", "Job result", sb.ToString());


                }
            }
        }
    }
}
