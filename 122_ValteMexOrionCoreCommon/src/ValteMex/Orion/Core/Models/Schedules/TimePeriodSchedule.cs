/*
 * Serializable schedule for a time period, defined by a start, an optional end, a duration, a cron
 * expression and a time zone. ISchedule equality and hashing use only some of these fields.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.Schedules
{
	[Serializable]
	[DataContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "TimePeriodSchedule")]
	public class TimePeriodSchedule : ISchedule
	{
		[DataMember]
		public int FrequencyId { get; set; }

		[DataMember]
		public DateTime StartTime { get; set; }

		[DataMember]
		public DateTime? EndTime { get; set; }

		[DataMember]
		public string CronExpression { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public TimeSpan Duration { get; set; }
		
		[DataMember]
		public bool EnabledDuringTimePeriod { get; set; }

		[DataMember]
		public string CronExpressionTimeZoneInfoId { get; set; }

		/// <summary>
		/// The time zone the schedule's times are given in; the local zone when no id is stored.
		/// </summary>
		public TimeZoneInfo CronExpressionTimeZoneInfo
		{
			// FindSystemTimeZoneById throws TimeZoneNotFoundException when the stored id is
			// unknown on this machine.
			get
			{
				return string.IsNullOrEmpty(CronExpressionTimeZoneInfoId)
					? TimeZoneInfo.Local
					: TimeZoneInfo.FindSystemTimeZoneById(CronExpressionTimeZoneInfoId);
			}
		}

		public TimePeriodSchedule()
		{
			DisplayName = string.Empty;
			// New schedules start at the current local time and have no cron expression.
			StartTime = DateTime.Now;
			CronExpression = null;
		}

		#region ISchedule Members

		/// <summary>
		/// XORs the field hashes together. A null cron expression contributes 0, and so does a null
		/// EndTime through Nullable's hash. EnabledDuringTimePeriod and the time zone id are left
		/// out, as they are in Equals.
		/// </summary>
		public int GetHashCode(ISchedule obj)
		{
			var custObj = obj as TimePeriodSchedule;

			if (custObj != null)
			{
				return custObj.FrequencyId.GetHashCode()
					^ (custObj.CronExpression != null ? custObj.CronExpression.GetHashCode() : 0)
					^ custObj.StartTime.GetHashCode()
					^ custObj.EndTime.GetHashCode()
					^ custObj.Duration.GetHashCode()
					^ custObj.DisplayName.GetHashCode();
			}
			else
			{
				// For other ISchedule types, only start, end and display name are hashed.
				return obj.StartTime.GetHashCode() ^ obj.EndTime.GetHashCode() ^ obj.DisplayName.GetHashCode();
			}
		}

		public bool Equals(ISchedule other)
		{
			var otherCustomSchedule = other as TimePeriodSchedule;
			if (otherCustomSchedule != null)
			{
				// Only another TimePeriodSchedule can be equal, and Duration is read through the
				// cast reference.
				return FrequencyId == other.FrequencyId
					&& CronExpression == other.CronExpression
					&& StartTime == other.StartTime
					&& EndTime == other.EndTime
					&& DisplayName.Equals(other.DisplayName)
					&& Duration == otherCustomSchedule.Duration;
			}
			return false;
		}

		#endregion
	}
}
