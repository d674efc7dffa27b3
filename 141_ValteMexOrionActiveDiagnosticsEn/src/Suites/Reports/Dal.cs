/*
 * Reads report-job rows from the database for two checks: enabled report jobs whose account ID has
 * no Accounts row, and enabled jobs whose account exists but is disabled or expired. ReportsDal
 * runs a fixed SQL text through SqlHelper and hands the reader to GetReportJobs, which maps each
 * row to a ReportJob. The two account flags stay null when the query returns only two columns. Any
 * failure is logged and turned into an empty array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Reports {

    internal class ReportJob
    {
        public string Name { get; set; }
        public string AccountId { get; set; }
        /// <summary>
        /// Null when the query that produced the row has no third column, as with the
        /// non-existent-account query.
        /// </summary>
        public bool? AccountEnabled { get; set; }
        public bool? AccountExpired { get; set; }
    }

    internal static class ReportsDataReaderExtensions
    {
        /// <summary>
        /// Columns are read by position: 0 is the job name and 1 the account ID, while 2 and 3,
        /// when present, are the enabled and expired flags.
        /// </summary>
        internal static ReportJob[] GetReportJobs(this IDataReader reader)
        {
            var list = new List<ReportJob>();
            while(reader.Read()) 
            {
                list.Add(new ReportJob()
                {
                    Name = reader.GetString(0),
                    AccountId = reader.GetString(1),
                    AccountEnabled = reader.FieldCount > 2 ? reader.GetBoolean(2) : null,
                    AccountExpired = reader.FieldCount > 3 ? reader.GetBoolean(3) : null
                });
            }

            return list.ToArray();
        }
    }

    internal class ReportsDal
    {
        private readonly Log log = new Log();

        private const string reportsNonExistentAccountsQuery =
            @"SELECT r.Name, r.AccountID
                 FROM ReportJobs r
                 LEFT JOIN Accounts a ON r.AccountID = a.AccountID
                 WHERE r.Enabled = 1 AND r.AccountId IS NOT NULL  AND a.AccountID IS NULL";

        /// <summary>
        /// DATEDIFF(DAY, now, Expires) &lt;= 0 counts an account as expired from its expiry day on,
        /// in UTC; an Expires value of yesterday gives -1 and a value of today gives 0, so both are
        /// flagged. AccountEnabled is 1 only for the value 'Y'.
        /// </summary>
        private const string reportsExpiredAccountsQuery =
            @"SELECT r.Name, r.AccountID,
              CONVERT(bit,(IIF(a.AccountEnabled IS NOT NULL AND a.AccountEnabled = 'Y', 1, 0))) AS AccountEnabled,
              CONVERT(bit,(IIF(a.Expires IS NOT NULL AND DATEDIFF(DAY, GETUTCDATE(),a.Expires) <= 0, 1, 0))) AS AccountExpired
              FROM ReportJobs r
              LEFT JOIN Accounts a ON r.AccountID = a.AccountID
            WHERE r.Enabled = 1
            AND a.AccountID IS NOT NULL
            AND (a.AccountEnabled IS NULL OR a.AccountEnabled !='Y' OR IIF(a.Expires IS NOT NULL AND DATEDIFF(DAY, GETUTCDATE(),a.Expires) <= 0, 1, 0) = 1)";

        public ReportJob[] GetReportJobsWithNonExistentAccounts()
        {
            return GetReportJobsByQuery(reportsNonExistentAccountsQuery);
        }

        public ReportJob[] GetReportJobsWithExpiredAccounts()
        {
            return GetReportJobsByQuery(reportsExpiredAccountsQuery);
        }

        /// <summary>
        /// Errors are logged by message only, and callers receive the same empty array as when no
        /// rows match.
        /// </summary>
        private ReportJob[] GetReportJobsByQuery(string query)
        {
            try
            {
                using (var cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(query))
                {
                    using (IDataReader dataReader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(cmd))
                    {
                        return dataReader.GetReportJobs();
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error while trying to get information about report jobs and accounts. {0}", ex.Message);
            }
            return new ReportJob[0];
        }
    }
}
