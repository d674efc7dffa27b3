/*
 * Keeps JobProfile records in the ProfileData table. StoreProfiles compares the incoming profiles
 * with the stored ones by Id, sends new Ids to a batched INSERT and known Ids to a batched UPDATE,
 * and leaves stored profiles missing from the input untouched. Both batches share one parameter
 * list, whose order matches the order of each profile's value list. GetProfiles reads the rows
 * back, converting Frequency from ticks and falling back to the current time when StartDate is
 * empty.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Models;

#endregion

namespace ValteMex.NTM.Data.DAL
{
    public class JobProfileDAL : DirectDatabaseAccessorBase, IJobProfileDataAccessor
    {
        public void StoreProfiles(IList<JobProfile> profiles)
        {
            InitValidator();
            var storedProfiles = GetProfiles();
            var toInsert = new List<JobProfile>();
            var toUpdate = new List<JobProfile>();
            foreach (JobProfile jobProfile in profiles)
            {
                // Each Id is queued at most once per call, so a later duplicate in the input is
                // ignored. For example, with input [A, A2, B], where A and A2 share an Id that is
                // already stored, A is updated, A2 is dropped and B is inserted.
                if (storedProfiles.Any(profile => profile.Id == jobProfile.Id) && toUpdate.All(profile => profile.Id != jobProfile.Id))
                {
                    toUpdate.Add(jobProfile);
                }
                if (storedProfiles.All(profile => profile.Id != jobProfile.Id) && toInsert.All(profile => profile.Id != jobProfile.Id))
                {
                    toInsert.Add(jobProfile);
                }
            }
            // Parameters are declared without values. Their order, @id first and @startTime ninth,
            // is the order in which ExecuteInsertQuery and ExecuteUpdateQuery build each profile's
            // ArrayList. Name and cron carry sizes of 250 and 50.
            var parameters = new List<DbParameter>
            {
                provider.ProvideDbParameter("@id", DbType.Guid),
                provider.ProvideNoValueDbParameter("@name", DbType.String, 250),
                provider.ProvideDbParameter("@desc", DbType.String),
                provider.ProvideDbParameter("@frequency", DbType.Int64),
                provider.ProvideNoValueDbParameter("@cron", DbType.String, 50),
                provider.ProvideDbParameter("@dateTime", DbType.DateTime),
                provider.ProvideDbParameter("@LatestJobResult", DbType.String),
                provider.ProvideDbParameter("@DiscoverySavingMode", DbType.Int32),
                provider.ProvideDbParameter("@startTime", DbType.DateTime)
            };
            // The same parameter objects serve both batches, with inserts sent first.
            ExecuteInsertQuery(toInsert, parameters);
            ExecuteUpdateQuery(toUpdate, parameters);
        }

        public IList<JobProfile> GetProfiles()
        {
            InitValidator();
            // StartDate is reformatted as text with strftime, so an empty value can be detected
            // below.
            return sqlHelper.ExecuteReader(null, "Select Id,Name,Description,Frequency,Cron,DateModified,LatestJobResult,DiscoverySavingMode, strftime('%Y-%m-%d %H:%M:%S', StartDate) as StartDate FROM ProfileData", reader =>
            {
                var profiles = new List<JobProfile>();
                while (reader.Read())
                {
                    // A NULL StartDate gives DBNull, whose ToString is an empty string, and the
                    // profile then gets DateTime.Now.
                    string startDate = reader["StartDate"].ToString();
                    var profile = new JobProfile
                    {
                        Id = reader.GetGuid(0),
                        Name = reader.GetString(1),
                        SerializedJobConfig = reader.GetString(2),
                        Frequency = TimeSpan.FromTicks((long)reader.GetValue(3)),
                        CronExpresssion = reader.GetString(4),
                        DateModified = reader.GetDateTime(5),
                        LatestJobResult = reader.IsDBNull(6) ? null : reader.GetString(6),
                        DiscoverySavingMode = (DiscoverySavingMode)reader.GetInt32(7),
                        StartDate = string.IsNullOrEmpty(startDate) ? DateTime.Now : reader.GetDateTime(8)
                    };
                    profiles.Add(profile);
                }
                return profiles;
            });
        }

        public void RemoveProfile(Guid profileId)
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM ProfileData WHERE Id = @id",
                provider.ProvideDbParameter("@id", DbType.Guid, profileId));
        }

        public void Clear()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery("DELETE FROM ProfileData");
        }

        void ExecuteUpdateQuery(IEnumerable<JobProfile> toUpdate, List<DbParameter> parameters)
        {
            // One ArrayList per profile, ordered like the parameters from StoreProfiles. The enum
            // is stored as its Int32 value and Frequency as ticks.
            List<ArrayList> values = toUpdate.Select(entry => new ArrayList
            {
                entry.Id,
                entry.Name,
                entry.SerializedJobConfig,
                entry.Frequency.Ticks,
                entry.CronExpresssion,
                entry.DateModified,
                entry.LatestJobResult,
                (Int32)entry.DiscoverySavingMode,
                entry.StartDate
            }).ToList();
            sqlHelper.ExecuteNonQuery(null,
                "UPDATE ProfileData SET Name = @name," +
                " Description = @desc, Frequency = @frequency, Cron = @cron, DateModified = @dateTime, LatestJobResult = @LatestJobResult, DiscoverySavingMode = @DiscoverySavingMode, StartDate = @startTime WHERE Id = @id", parameters, values);
        }

        void ExecuteInsertQuery(IEnumerable<JobProfile> toInsert, List<DbParameter> parameters)
        {
            // Built the same way as the update values, so both statements bind each profile's
            // values to the same parameters.
            List<ArrayList> values = toInsert.Select(entry => new ArrayList
            {
                entry.Id,
                entry.Name,
                entry.SerializedJobConfig,
                entry.Frequency.Ticks,
                entry.CronExpresssion,
                entry.DateModified,
                entry.LatestJobResult,
                (Int32)entry.DiscoverySavingMode,
                entry.StartDate
            }).ToList();
            sqlHelper.ExecuteNonQuery(null,
                "INSERT INTO ProfileData (Id, Name, Description, Frequency, Cron, DateModified, LatestJobResult, DiscoverySavingMode, StartDate) VALUES (@id, @name, @desc, @frequency, @cron, @dateTime, @LatestJobResult, @DiscoverySavingMode, @startTime)", parameters, values);
        }
    }
}
