/*
 * Reads and clears jobs in the job engine's SQLite database, whose path is parsed once from the
 * ConnectionString app setting. Each call opens its own connection with an empty password and
 * passes it to the job DAL.
 */
using System;
using System.Configuration;

using ValteMex.JobEngine;
using ValteMex.NTM.Data;
using ValteMex.NTM.JobSchedulingService.DAL;

namespace ValteMex.NTM.JobSchedulingService
{
    public class ScheduledJobHelper
    {
        private static readonly string DBPath;

        static ScheduledJobHelper()
        {
            var fullConnectionString = ConfigurationManager.AppSettings.Get("ConnectionString");
            // Keeps the text after the first '=', so "Data Source=jobs.db" gives "jobs.db"; with
            // no '=', the whole string remains.
            DBPath = fullConnectionString.Substring(fullConnectionString.IndexOf('=') + 1);
        }

        public ScheduledJob GetScheduledJobById(Guid jobId)
        {
            using (var connection = new SQLiteConnectionProvider(DBPath, string.Empty, () => string.Empty))
            {
                var engineDao = new ScheduledJobDAL(connection);
                return engineDao.GetScheduledJobById(jobId);
            }
        }

        public void RemoveScheduledJobs()
        {
            using (var connection = new SQLiteConnectionProvider(DBPath, string.Empty, () => string.Empty))
            {
                var engineDao = new ScheduledJobDAL(connection);
                engineDao.RemoveAllJobs();
            }
        }
    }
}
