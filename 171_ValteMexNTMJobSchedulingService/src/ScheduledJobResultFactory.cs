namespace ValteMex.NTM.JobSchedulingService
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;

    using ValteMex.Logging;
    using ValteMex.NTM.BusinessLayer.Models;
    using ValteMex.NTM.Data;
    using ValteMex.NTM.JobSchedulingService.Contract;
    using ValteMex.NTM.JobSchedulingService.Contract.Enums;
    using ValteMex.NTM.JobSchedulingService.DAL;
    using ValteMex.NTM.JobSchedulingService.Models;
    using ValteMex.NTM.Security;

    using Environment = System.Environment;

    /// <summary>
    /// Class for get job result.
    /// </summary>
    internal class ScheduledJobResultFactory
    {
        /// <summary>
        /// The result database path
        /// Needs to be stored with the instlalation, so it would not get wiped out when installing the new plugin
        /// </summary>
        private readonly string dbPath;
        private readonly string JobDbPath;

        /// <summary>
        /// The log.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledJobResultFactory"/> class.
        /// </summary>
        public ScheduledJobResultFactory()
        {
            var connectionString = System.Configuration.ConfigurationManager.AppSettings.Get("ConnectionString");
            this.dbPath = connectionString.Substring(connectionString.IndexOf('=') + 1);
            JobDbPath =  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                Path.Combine("ValteMex", "JobEngine.v2", "Data", "JobEngine35.db"));
            Log.InfoFormat("Result factory use database with path : {0}", this.dbPath);
            Log.InfoFormat("Job Result factory use database with path : {0}", JobDbPath);
        }

        /// <summary>
        /// The get latest job result.
        /// </summary>
        /// <param name="isClientRemote">
        /// Client is out of system
        /// </param>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        /// <param name="cleanResults">
        /// The clean Results.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledJobResultBase" />.
        /// </returns>
        public ScheduledJobResultBase GetLatestJobResult(bool isClientRemote, Guid jobId, bool cleanResults)
        {
            var allJobResults = GetSortedResultRecords(jobId);

            if (allJobResults != null && allJobResults.Count != 0)
            {
                return this.CreateScheduledJobResult(allJobResults[allJobResults.Count - 1], isClientRemote, cleanResults);
            }

            return null;
        }

        public IEnumerable<ScheduledJobResultBase> GetAllJobResults(bool isClientRemote, Guid jobId)
        {
            var allJobResults = GetSortedResultRecords(jobId);

            if (allJobResults != null && allJobResults.Count != 0)
            {
                return allJobResults.Select(jobResult =>
                {
                    return CreateScheduledJobResult(jobResult, isClientRemote, true);
                });
            }

            return null;
        }

        /// <summary>
        /// Checked is it full topology result.
        /// </summary>
        /// <param name="result">
        /// To check.
        /// </param>
        /// <param name="jobResult">
        /// Is full topology result.
        /// </param>
        /// <returns>
        /// Is result full topology type.
        /// </returns>
        public static bool IsFullTopologyResult(JobResult result, out FullTopologyJobResult jobResult)
        {
            var serializer = new DataContractSerializer(typeof(FullTopologyJobResult));

            // due to the fact that there are more parameters in FullTopologyJobResult, we need to check if the file exists as well
            using (var stream = new MemoryStream(result.SerializedResult))
            {
                jobResult = new FullTopologyJobResult();
                try
                {
                    jobResult = (FullTopologyJobResult)serializer.ReadObject(stream);
                    if (!File.Exists(jobResult.FullPath))
                    {
                        throw new IOException("Not a file path");
                    }

                    return true;
                }
                catch (IOException)
                {
                    Log.InfoFormat("Job result has not valid file path ({0}).", jobResult.FullPath);
                    return false;
                }
                catch (Exception ex)
                {
                    Log.Warn("Error while job result deserialization.", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// The is failure result.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <param name="jobResult">
        /// The job result.
        /// </param>
        /// <returns>
        /// Was job failed or not.
        /// </returns>
        public static bool IsFailureResult(JobResult result, out JobFailedResult jobResult)
        {
            var serializer = new DataContractSerializer(typeof(JobFailedResult));
            using (var stream = new MemoryStream(result.SerializedResult))
            {
                jobResult = new JobFailedResult();
                try
                {
                    jobResult = (JobFailedResult)serializer.ReadObject(stream);
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Warn("Error while job result deserialization.", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// The compare by time.
        /// </summary>
        /// <param name="jobResult">
        /// The job result.
        /// </param>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        private static int ComparisonByTime(JobResult jobResult, JobResult result)
        {
            if (jobResult.CreationDate > result.CreationDate)
            {
                return 1;
            }

            if (jobResult.CreationDate < result.CreationDate)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The create scheduled job result.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <param name="isRemote">
        /// Client is out of system
        /// </param>
        /// <param name="cleanResults">
        /// The clean Results.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledJobResultBase"/>.
        /// </returns>
        private ScheduledJobResultBase CreateScheduledJobResult(JobResult result, bool isRemote, bool cleanResults)
        {
            FullTopologyJobResult topologyResult;
            ScheduledJobResultBase jobResult;
            var ntmCryptoHelper = new NTMCryptoHelper();

            if (IsFullTopologyResult(result, out topologyResult))
            {
                if (!isRemote)
                {
                    jobResult = new ScheduledJobLocalResult
                    {
                        FileName = topologyResult.FullPath,
                        Password = ntmCryptoHelper.DecryptBytes(topologyResult.Password)
                    };
                    jobResult.CreationDate = result.CreationDate;
                }
                else
                {
                    jobResult = new ScheduledJobRemoteResult
                    {
                        Endpoint = new System.ServiceModel.EndpointAddress(string.Empty),
                        JobId = result.JobId,
                        FilePath = topologyResult.FullPath,
                        Password = ntmCryptoHelper.DecryptBytes(topologyResult.Password)
                    };

                    jobResult.CreationDate = result.CreationDate;
                }
            }
            else
            {
                jobResult = new ScheduledJobDirectResult
                {
                    Output = result.SerializedResult,
                    CreationDate = result.CreationDate
                };
            }


            using (var connectionProvider = new SQLiteConnectionProvider(
               this.JobDbPath,
               string.Empty,
               () => string.Empty))
            {
                ScheduledJobDAL scheduledJobDAL = new ScheduledJobDAL(connectionProvider);
                var scheduledJob = scheduledJobDAL.GetScheduledJobById(result.JobId);
                if (scheduledJob == null)
                {
                    JobStatusMonitor.Instance.UpdateStatus(result.JobId, JobStatus.Finished);
                }
            }
            using (var connectionProvider = new SQLiteConnectionProvider(
               this.dbPath,
               string.Empty,
               () => string.Empty))
            {
                if (cleanResults)
                {
                    JobResultsDAL jobResultsDataAccesor = new JobResultsDAL(connectionProvider);
                    jobResultsDataAccesor.DeleteSpecificJobResult(result.JobId, result.CreationDate);
                    Log.Debug("Job result was removed from db");
                }
            }
            return jobResult;
        }

        /// <summary>
        /// Gets all the job results sorted by creation date (oldest first)
        /// </summary>
        private List<JobResult> GetSortedResultRecords(Guid jobId)
        {
            //Fetching all the job results
            List<JobResult> allJobResults;

            using (var connectionProvider = new SQLiteConnectionProvider(
                this.dbPath,
                string.Empty,
                () => string.Empty))
            {
                var jobResultsDataAccesor = new JobResultsDAL(connectionProvider);
                allJobResults = jobResultsDataAccesor.GetAllJobResultsByJobId(jobId);
            }

            // Sorting by date
            allJobResults.Sort(ComparisonByTime);
            Log.Debug(string.Format("Retrieved {0} job results", allJobResults.Count));
            return allJobResults;
        }

        /// <summary>
        /// Saves job result to the DB
        /// </summary>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        /// <param name="serializedJobResult">
        /// serialized portable(zip archive where discovery database encapsulated) job result.
        /// </param>
        public void SaveJobResults(Guid jobId, byte[] serializedJobResult)
        {
            using (var connectionProvider = new SQLiteConnectionProvider(
                   this.dbPath,
                   string.Empty,
                   () => string.Empty))
            {
                var jobResultsDataAccesor = new JobResultsDAL(connectionProvider);
                jobResultsDataAccesor.InsertJobResult(jobId, serializedJobResult);
            }
        }

        /// <summary>
        /// Remove job result job results by job id.
        /// </summary>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        public void RemoveJobResultsByJobId(Guid jobId)
        {
            using (var connectionProvider = new SQLiteConnectionProvider(
                   this.dbPath,
                   string.Empty,
                   () => string.Empty))
            {
                var jobResultsDataAccesor = new JobResultsDAL(connectionProvider);
                jobResultsDataAccesor.DeleteAllJobResultByJobId(jobId);
                Log.Debug("Job result was removed from db");
            }
        }
    }
}
