/*
 * Reads and deletes rows of the ScheduledJob table through a SqlHelper built on each call from the
 * shared connection provider. GetScheduledJobById maps a matching row by column position into a
 * ScheduledJob, using ValueOrDefault to replace nulls in optional columns, while RemoveAllJobs
 * empties the table.
 */
using System;
using System.Data;
using System.Data.Common;

using ValteMex.JobEngine;
using ValteMex.NTM.Data;

namespace ValteMex.NTM.JobSchedulingService.DAL
{
    internal class ScheduledJobDAL
    {
        private readonly ConnectionProviderBase connectionProvider;

        public ScheduledJobDAL(ConnectionProviderBase connectionProvider)
        {
            this.connectionProvider = connectionProvider;
        }

        public ScheduledJob GetScheduledJobById(Guid id)
        {
            var helper = new SqlHelper(this.connectionProvider);
            return helper.ExecuteReader<ScheduledJob>(null, @"SELECT * FROM ScheduledJob WHERE JobID = @JobID", reader =>
            {
                // The lambda returns inside the first pass, so only the first matching row is
                // mapped, and no match yields null.
                while (reader.Read())
                {
                    TimeSpan frequency;

                    // The stored interval is a tick count, read as a 64-bit integer.
                    try
                    {
                        frequency = TimeSpan.FromTicks(reader.GetInt64(3));
                    }
                    catch
                    {
                        // Any failure reading column 3, including a null, gives a zero interval
                        // instead of an exception.
                        frequency = TimeSpan.Zero;
                    }

                    // Columns are read by fixed index, so the table's column order must match;
                    // indexes 0, 4 and 5 are not read.
                    return new ScheduledJob
                    {
                        NotificationAddress = reader.GetString(1),
                        Job = JobDescription.FromXml(reader.GetString(2)),
                        Frequency = frequency,
                        State = ValueOrDefault(reader, 6, string.Empty),
                        RunAtTime = ValueOrDefault(reader, 7, DateTime.MinValue),
                        CronExpression = ValueOrDefault(reader, 8, string.Empty)
                    };
                }

                return null;
            },
            connectionProvider.ProvideDbParameter("@JobID", DbType.Guid, id));
        }

        public void RemoveAllJobs()
        {
            var helper = new SqlHelper(this.connectionProvider);
            // There is no WHERE clause, so every row is deleted.
            helper.ExecuteNonQuery(@"DELETE FROM ScheduledJob");
        }

        private static T ValueOrDefault<T>(DbDataReader reader, int index, T defaultValue)
        {
            // The cast needs the stored value's runtime type to be T; otherwise it throws
            // InvalidCastException.
            return reader.IsDBNull(index) ? defaultValue : (T)reader.GetValue(index);
        }
    }
}
