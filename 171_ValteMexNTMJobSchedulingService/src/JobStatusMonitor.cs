/*
 * Keeps an in-memory, lock-guarded map from job ID to JobStatus behind one shared instance.
 * Initialize loads each JobID in the ScheduledJob table of a SQLite file under common application
 * data, marking it UpToDate. After that, Monitor adds new IDs, and UpdateStatus and GetJobStatus
 * change or read existing ones. Each of these three throws ArgumentException when the ID's
 * presence breaks its rule, and IsMonitored lets callers check first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ValteMex.NTM.Data;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;

namespace ValteMex.NTM.JobSchedulingService
{
	internal class JobStatusMonitor
	{
		private readonly Dictionary<Guid, JobStatus> jobStatuses;

		private bool initialized;

		private static JobStatusMonitor instance = new JobStatusMonitor();

	    private object syncRoot = new object();

		private JobStatusMonitor()
		{
			jobStatuses = new Dictionary<Guid, JobStatus>();
		}

		public void Initialize()
		{
			// Later calls return at once, because initialized is set only after the load
			// completes.
			if (initialized)
				return;

			var dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			                          Path.Combine("ValteMex", "JobEngine.v2", "Data", "JobEngine35.db"));

			// If the path holds no '=', IndexOf returns -1 and Substring(0) keeps the whole path;
			// otherwise only the text after the first '=' is used.
			using (var connectionProvider = new SQLiteConnectionProvider(dbPath.Substring(dbPath.IndexOf('=') + 1), string.Empty, () => string.Empty))
			{

				var sqlHelper = new SqlHelper(connectionProvider);

				sqlHelper.ExecuteReader(null,
				                        "SELECT JobID FROM ScheduledJob",
				                        reader =>
				                        {
                                            lock (syncRoot)
                                            {
                                                while (reader.Read())
                                                {
                                                    // Add throws if the table returns the same JobID
                                                    // twice, which leaves initialized false.
                                                    jobStatuses.Add(reader.GetGuid(0), JobStatus.UpToDate);
                                                }
                                            }

				                            return 0;
				                        });
			}

			initialized = true;
		}

		public bool IsMonitored(Guid jobId)
		{
            lock (syncRoot)
            {
                return jobStatuses.ContainsKey(jobId);
            }
		}

		public static JobStatusMonitor Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new JobStatusMonitor();
				}

				return instance;
			}
		}

		public void Monitor(Guid jobId)
		{
		    lock (syncRoot)
		    {
                // A second registration is refused rather than resetting the status to UpToDate.
                if (jobStatuses.ContainsKey(jobId))
                    throw new ArgumentException("Job already monitored.");

                jobStatuses.Add(jobId, JobStatus.UpToDate);
            }
		}

		public void UpdateStatus(Guid jobId, JobStatus newStatus)
		{
            lock (syncRoot)
            {
                // Only IDs already added through Initialize or Monitor can change status.
                if (!jobStatuses.ContainsKey(jobId))
                    throw new ArgumentException("No such job monitored.");

                jobStatuses[jobId] = newStatus;
            }
		}

		public JobStatus GetJobStatus (Guid jobId)
		{
            lock (syncRoot)
            {
                if (!jobStatuses.ContainsKey(jobId))
                    throw new ArgumentException("No such job monitored.");

                return jobStatuses[jobId];
            }
		}
	}
}
