namespace ValteMex.NTM.JobSchedulingService.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;

    using ValteMex.NTM.Data;
    using ValteMex.NTM.JobSchedulingService.Models;

    /// <summary>
    /// The job results dao.
    /// </summary>
    internal class JobResultsDAL
    {
        /// <summary>
        /// The connection provider.
        /// </summary>
        private readonly ConnectionProviderBase connectionProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobResultsDAL"/> class.
        /// </summary>
        /// <param name="connectionProvider">
        /// The connection provider.
        /// </param>
        public JobResultsDAL(ConnectionProviderBase connectionProvider)
        {
            this.connectionProvider = connectionProvider;
        }

        /// <summary>
        /// The insert job result.
        /// </summary>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        /// <param name="serializedJobResult">
        /// The serialized topology job result.
        /// </param>
        public void InsertJobResult(Guid jobId, byte[] serializedJobResult)
        {
            var query = @"INSERT INTO JobResults  (JobId, CreationDate, Result)
                        VALUES  (@jobId, @date, @result)";
            var sqlHelper = new SqlHelper(this.connectionProvider);

            sqlHelper.ExecuteNonQuery(
                null,
                query,
                this.connectionProvider.ProvideDbParameter("jobId", DbType.Guid, jobId),
                this.connectionProvider.ProvideDbParameter("date", DateTime.Now),
                this.connectionProvider.ProvideDbParameter("result", DbType.Binary, serializedJobResult));
        }

        /// <summary>
        /// The get all job results by job id.
        /// </summary>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<JobResult> GetAllJobResultsByJobId(Guid jobId)
        {
            var sqlHelper = new SqlHelper(this.connectionProvider);
            var query = "SELECT JobId, CreationDate, Result FROM JobResults WHERE JobId = @jobId";

            return sqlHelper.ExecuteReader(
                null,
                query,
                (DbDataReader reader) =>
                {
                    var jobResultList = new List<JobResult>();

                    while (reader.Read())
                    {
                        // Each of the row is a complete Job result with Job ID and serialized Job data
                        // Building Job result POCO.
                        var jobResult = new JobResult(
                            reader.GetGuid(0),
                            reader.GetValue(2) as byte[],
                            reader.GetDateTime(1));

                        jobResultList.Add(jobResult);
                    }

                    return jobResultList;
                },
                this.connectionProvider.ProvideDbParameter("jobId", DbType.Guid, jobId));
        }

        /// <summary>
        /// The delete all job result by job id.
        /// </summary>
        /// <param name="jobId">
        /// The job id.
        /// </param>
        public void DeleteAllJobResultByJobId(Guid jobId)
        {
            var sqlHelper = new SqlHelper(this.connectionProvider);
            var query = "DELETE FROM JobResults WHERE JobId = @jobId";

            sqlHelper.ExecuteNonQuery(
                null,
                query,
                this.connectionProvider.ProvideDbParameter("jobId", DbType.Guid, jobId));
        }

        /// <summary>
        /// Deletes job result from date.
        /// </summary>
        /// <param name="jobId">
        /// Job Id.
        /// </param>
        /// <param name="creationDate">
        /// Creation date.
        /// </param>
        public void DeleteSpecificJobResult(Guid jobId, DateTime creationDate)
        {
            var sqlHelper = new SqlHelper(this.connectionProvider);
            var query = "DELETE FROM JobResults WHERE JobId = @jobId AND CreationDate = @date";

            sqlHelper.ExecuteNonQuery(null,
                                      query,
                                      this.connectionProvider.ProvideDbParameter("jobId", DbType.Guid, jobId),
                                      this.connectionProvider.ProvideDbParameter("date", creationDate));
        }
    }
}
