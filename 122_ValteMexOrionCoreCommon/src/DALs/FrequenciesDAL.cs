/*
 * Reads and writes frequency schedules through an information-service proxy. Each public method
 * that contacts the service creates a proxy from the injected creator, runs a query or invokes a
 * verb, and disposes the proxy before returning. Saves convert schedule times to UTC before
 * sending them. The per-alert and per-action reads pass their result table through
 * ConvertDataTableToTimePeriodSchedules, which marks the times read back as UTC.
 * GetAlertFrequencyDisplayNames instead builds one localized display string per alert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.Schedules;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class FrequenciesDAL
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Entity on which the SaveReportFrequencies, SaveTimePeriodFrequencies and
        /// DeleteFrequencies verbs are invoked.
        /// </summary>
        private const string ENTITY_NAME = "Orion.Frequencies";
        private readonly IInformationServiceProxyCreator swis;

        /// <summary>
        /// The LEFT JOIN keeps schedule rows whose FrequencyID has no frequency, so DisplayName and
        /// EnabledDuringTimePeriod can be null in the result.
        /// </summary>
        private const string getAllAlertFrequenciesName = @"SELECT ash.AlertConfigurationID, f.DisplayName,f.EnabledDuringTimePeriod 
                                                            FROM Orion.AlertSchedules ash 
                                                            LEFT JOIN Orion.Frequencies f ON ash.FrequencyID = f.FrequencyID";

        /// <summary>
        /// A null proxy creator throws here, so every method can use the field without checking it.
        /// </summary>
        public FrequenciesDAL(IInformationServiceProxyCreator swis)
        {
            if (swis == null)
            {
                throw new ArgumentNullException("swis");
            }

            this.swis = swis;
        }

        /// <summary>
        /// Save the frequencies to orion schedule
        /// </summary>
        /// <returns>Operation result</returns>
        public List<int> SaveFrequencies(List<ISchedule> frequencies)
        {
            if (frequencies == null)
            {
                throw new ArgumentNullException("frequencies");
            }

            if (frequencies.Count == 0)
            {
                return new List<int>();
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("Saving frequencies ...");
            }

            int[] newIds;
            using (var proxy = swis.Create())
            {
                // The first element's type picks the verb for the whole list. If it is a
                // ReportSchedule, every element is cast with as and sent to SaveReportFrequencies,
                // so an element of another type is added as null.
                var item = frequencies[0] as ReportSchedule;
                if (item != null)
                {
                    var items = new List<ReportSchedule>();
                    foreach (var frequency in frequencies)
                    {
                        items.Add(frequency as ReportSchedule);
                    }

                    newIds = proxy.Invoke<int[]>(ENTITY_NAME, "SaveReportFrequencies", items);
                }
                else
                {
                    var items = new List<TimePeriodSchedule>();
                    foreach (var frequency in frequencies)
                    {
                        // In this branch, elements that are not TimePeriodSchedule are left out of
                        // the list sent to the verb.
                        var schedule = frequency as TimePeriodSchedule;
                        if (schedule != null)
                        {
                            // A time whose Kind is not Utc is read as wall-clock time in the
                            // schedule's CronExpressionTimeZoneInfo and converted; for example,
                            // 09:00 Unspecified in a UTC+2 zone becomes 07:00 UTC. The caller's
                            // schedule objects are changed in place.
                            if (schedule.StartTime.Kind != DateTimeKind.Utc)
                            {
                                schedule.StartTime = TimeZoneInfo.ConvertTimeToUtc(schedule.StartTime, schedule.CronExpressionTimeZoneInfo);
                            }

                            if (schedule.EndTime != null)
                            {
                                if (schedule.EndTime.Value.Kind != DateTimeKind.Utc)
                                {
                                    schedule.EndTime = TimeZoneInfo.ConvertTimeToUtc(schedule.EndTime.Value, schedule.CronExpressionTimeZoneInfo);
                                }
                            }

                            items.Add(schedule);
                        }
                    }

                    newIds = proxy.Invoke<int[]>(ENTITY_NAME, "SaveTimePeriodFrequencies", items);
                }
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("Frequencies saved successfully.");
            }

            return new List<int>(newIds);
        }

        /// <summary>
        /// Delete the frequencies by id
        /// </summary>
        /// <returns>Operation result</returns>
        public bool DeleteFrequencies(List<int> frequenciesIds)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Deleting frequencies ...");
            }

            // An empty ID list returns false without creating a proxy. Otherwise the result is
            // whatever the DeleteFrequencies verb returns.
            bool result = false;
            if (frequenciesIds.Count > 0)
            {
                using (var proxy = swis.Create())
                {
                    result = proxy.Invoke<bool>(ENTITY_NAME, "DeleteFrequencies", frequenciesIds);
                }
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("Frequencies deleted successfully.");
            }

            return result;
        }

        /// <summary>
        /// Get the frequencies for alert by id
        /// </summary>
        /// <returns>List of TimePeriodSchedule</returns>
        public List<TimePeriodSchedule> GetFrequenciesForAlert(int? alertID)
        {
            if (alertID == null)
            {
                throw new ArgumentNullException("alertID");
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Get frequencies for alertID = '{0}'", alertID);
            }

            // Selects the frequencies linked to the alert through Orion.AlertSchedules. An alert
            // with no schedules yields an empty list from the converter.
            string strQuery = @"SELECT FrequencyID, DisplayName, Description, CronExpression, CronExpressionTimeZoneInfo, Duration, StartTime, EndTime, EnabledDuringTimePeriod 
                                 FROM Orion.Frequencies 
                                 WHERE FrequencyID IN (Select FrequencyID From Orion.AlertSchedules Where AlertConfigurationID = @alertID)";
            DataTable dt;
            using (var proxy = swis.Create())
            {
                dt = proxy.Query(strQuery, new Dictionary<string, object> { { "alertID", alertID } });
            }

            var result = ConvertDataTableToTimePeriodSchedules(dt);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Frequencies extracted successfully for alertID = '{0}'.", alertID);
            }

            return result;
        }

        /// <summary>
        /// Maps each row to a TimePeriodSchedule, and a null or empty table gives an empty list.
        /// DataRow name lookup falls back to a case-insensitive match, so "FrequencyId" finds the
        /// FrequencyID column.
        /// </summary>
        private List<TimePeriodSchedule> ConvertDataTableToTimePeriodSchedules(DataTable dt)
        {
            var result = new List<TimePeriodSchedule>();
            if (dt == null || dt.Rows.Count <= 0)
                return result;

            foreach (DataRow row in dt.Rows)
            {
                var item = new TimePeriodSchedule();
                item.FrequencyId = Convert.ToInt32(row["FrequencyId"]);
                item.CronExpression = row["CronExpression"].ToString();
                item.DisplayName = row["DisplayName"].ToString();
                // Duration is stored as ticks; for example, 36,000,000,000 ticks is one hour.
                item.Duration = TimeSpan.FromTicks(Convert.ToInt64(row["Duration"]));
                // A database NULL arrives as DBNull, whose ToString is empty, so a missing EndTime
                // maps to null instead of reaching Convert.ToDateTime.
                item.EndTime = !string.IsNullOrEmpty(row["EndTime"].ToString()) ? Convert.ToDateTime(row["EndTime"]) : null;
                if (item.EndTime != null)
                {
                    item.EndTime = DateTime.SpecifyKind(item.EndTime.Value, DateTimeKind.Utc);
                }

                // Times come back without a Kind and are marked Utc to match the conversion done
                // before saving. SpecifyKind changes only the Kind, not the clock value.
                item.StartTime = Convert.ToDateTime(row["StartTime"]);
                item.StartTime = DateTime.SpecifyKind(item.StartTime, DateTimeKind.Utc);

                // A NULL EnabledDuringTimePeriod counts as true.
                item.EnabledDuringTimePeriod = string.IsNullOrEmpty(row["EnabledDuringTimePeriod"].ToString()) || Convert.ToBoolean(row["EnabledDuringTimePeriod"]);
                item.CronExpressionTimeZoneInfoId = row["CronExpressionTimeZoneInfo"].ToString();
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Builds one string per alert. Each DisplayName and EnabledDuringTimePeriod pair is
        /// formatted with the WEBJS_TM0_145 resource, and the pairs are joined with the member-name
        /// delimiter resource. No rows gives an empty dictionary.
        /// </summary>
        public Dictionary<int, string> GetAlertFrequencyDisplayNames()
        {
            log.Debug("Get frequencies for all alerts...");

            DataTable dt;
            var result = new Dictionary<int, string>();
            using (var proxy = swis.Create())
            {
                dt = proxy.Query(getAllAlertFrequenciesName, new Dictionary<string, object>());
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Field<int> needs a non-null AlertConfigurationID. Each group key appears once,
                // so ToDictionary gets no duplicate keys.
                result = (from row in dt.AsEnumerable()
                    group row by row.Field<int>("AlertConfigurationID") into g
                    select
                    new
                    {
                        AlertId = g.Key,
                        FrequenciesName = string.Join(Orion.Core.Common.Strings.Resources.AvailabilityService_Member_names_delimiter, (from x in g
                                select String.Format(Orion.Core.Common.Strings.Resources.WEBJS_TM0_145, x["DisplayName"], x["EnabledDuringTimePeriod"]))
                            .ToArray()).Replace(true.ToString(), Orion.Core.Common.Strings.Resources.WEBJS_PS1_23)
                            .Replace(false.ToString(), Orion.Core.Common.Strings.Resources.WEBJS_PS1_24)
                    }).ToDictionary(x => x.AlertId, x => x.FrequenciesName);
            }

            return result;
        }

        /// <summary>
        /// Works like GetFrequenciesForAlert, but takes the frequencies linked through
        /// Orion.ActionSchedules by ActionID. A null ID throws.
        /// </summary>
        public List<TimePeriodSchedule> GetFrequenciesForAction(int? actionID)
        {
            if (actionID == null)
            {
                throw new ArgumentNullException("actionID");
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Get frequencies for action for actionID = '{0}'", actionID);
            }

            string strQuery = @"SELECT FrequencyID, DisplayName, Description, CronExpression, CronExpressionTimeZoneInfo, Duration, StartTime, EndTime, EnabledDuringTimePeriod 
                                 FROM Orion.Frequencies 
                                 WHERE FrequencyID IN (Select FrequencyID From Orion.ActionSchedules Where ActionID = @actionID)";
            DataTable dt;
            using (var proxy = swis.Create())
            {
                dt = proxy.Query(strQuery, new Dictionary<string, object> { { "actionID", actionID } });
            }

            var result = ConvertDataTableToTimePeriodSchedules(dt);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Frequencies extracted successfully for actionID = '{0}'.", actionID);
            }

            return result;
        }
    }
}
