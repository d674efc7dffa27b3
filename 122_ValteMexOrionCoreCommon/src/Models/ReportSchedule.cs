/*
 * Holds one report schedule: a frequency, a start and optional end time, an optional cron
 * expression with the time zone it is written in, and a display name. Equality and hashing are
 * value based over frequency, cron expression, start, end and display name, so schedules can be
 * compared or deduplicated. The time zone id is stored as a string and turned into a TimeZoneInfo
 * only when it is read.
 */
using System;
using ValteMex.Orion.Core.Models.Interfaces;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "ReportScedule", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ReportSchedule : ISchedule, IEquatable<ISchedule>
    {
        /// <summary>
        /// StartTime takes the local clock at creation. CronExpressionTimeZoneInfoId is left null,
        /// so CronExpressionTimeZoneInfo resolves to the local zone.
        /// </summary>
        public ReportSchedule()
        {
            FrequencyId = 0;
            EndTime = null;
            DisplayName = string.Empty;
            StartTime = DateTime.Now;
            CronExpression = null;
        }

        [DataMember]
        public int FrequencyId { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime? EndTime { get; set; }

        [DataMember]
        public String CronExpression { get; set; }

        [DataMember]
        public String DisplayName { get; set; }
        
        [DataMember]
        public string CronExpressionTimeZoneInfoId { get; set; }

        /// <summary>
        /// Defines <see cref="TimeZoneInfo"/> that matches server timezone where report was schedule, pointing to time
        /// stored in <see cref="CronExpression"/>.
        /// 
        /// Defaults to <see cref="TimeZoneInfo.Local"/> if property <see cref="CronExpressionTimeZoneInfoId"/> is null or 
        /// empty for backwards compatibility. In such case, <see cref="CronExpression"/> points to local time.
        /// </summary>
        public TimeZoneInfo CronExpressionTimeZoneInfo
        {
            // The zone is looked up again on every read. FindSystemTimeZoneById throws
            // TimeZoneNotFoundException when the stored id is not a zone known to the machine.
            get
            {
                if (!string.IsNullOrEmpty(CronExpressionTimeZoneInfoId))
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(CronExpressionTimeZoneInfoId);
                }
                else
                {
                    return TimeZoneInfo.Local;
                }
            }
        }

        /// <summary>
        /// XORs the member hashes. CronExpression is mixed in only when it is non-empty, so null
        /// and "" hash alike, and a null EndTime contributes 0. DisplayName must be non-null.
        /// </summary>
        public int GetHashCode(ISchedule obj)
        {
            if (!string.IsNullOrEmpty(obj.CronExpression))
            {
                return obj.FrequencyId.GetHashCode() ^ obj.CronExpression.GetHashCode() ^ 
                    obj.StartTime.GetHashCode() ^ obj.EndTime.GetHashCode() ^ obj.DisplayName.GetHashCode();
            }
            else
            {
                return obj.FrequencyId.GetHashCode() ^ obj.StartTime.GetHashCode() ^
                    obj.EndTime.GetHashCode() ^ obj.DisplayName.GetHashCode();
            }
        }

        /// <summary>
        /// Compares member by member. CronExpression uses string ==, so null and "" are unequal.
        /// CronExpressionTimeZoneInfoId is not compared, and DisplayName must be non-null.
        /// </summary>
        public bool Equals(ISchedule other)
        {
            return
                FrequencyId == other.FrequencyId &&
                CronExpression == other.CronExpression &&
                StartTime == other.StartTime &&
                EndTime == other.EndTime &&
                DisplayName.Equals(other.DisplayName);
        }
    }
}
