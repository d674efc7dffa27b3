/*
 * Two ways to compare schedules. ScheduleEqualityComparer treats schedules as equal when
 * frequency, cron expression, start and end time and display name all match, and, when both are
 * TimePeriodSchedule, duration and the enabled flag too. Its hash XORs the shared fields.
 * ScheduleGroupingComparer.GroupSchedulesPredicate is looser: it compares only the third to fifth
 * cron fields and the start date without its time of day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.Schedules;

namespace ValteMex.Orion.Core.Common
{
	public class ScheduleEqualityComparer : IEqualityComparer<ISchedule>
	{
		public bool Equals(ISchedule x, ISchedule y)
		{
			// Only when both sides are TimePeriodSchedule are Duration and EnabledDuringTimePeriod
			// compared. A mixed pair falls through to the shared-field check below.
			if (x is TimePeriodSchedule && y is TimePeriodSchedule)
			{
				return x.FrequencyId == y.FrequencyId
				       && x.CronExpression == y.CronExpression
				       && x.StartTime == y.StartTime
				       && x.EndTime == y.EndTime
				       && x.DisplayName.Equals(y.DisplayName)
				       && (x as TimePeriodSchedule).Duration == (y as TimePeriodSchedule).Duration
				       && (x as TimePeriodSchedule).EnabledDuringTimePeriod == (y as TimePeriodSchedule).EnabledDuringTimePeriod;
			}

			return x.FrequencyId == y.FrequencyId
			       && x.CronExpression == y.CronExpression
			       && x.StartTime == y.StartTime
			       && x.EndTime == y.EndTime
			       && x.DisplayName.Equals(y.DisplayName);
		}

		public int GetHashCode(ISchedule obj)
		{
			if (obj is TimePeriodSchedule)
			{
				// Duration and EnabledDuringTimePeriod are left out of the hash, so time-period
				// schedules that differ only there hash alike and Equals separates them.
				return obj.FrequencyId.GetHashCode()
				       ^ (String.IsNullOrEmpty(obj.CronExpression) ? 0 : obj.CronExpression.GetHashCode())
				       ^ obj.StartTime.GetHashCode()
				       ^ obj.EndTime.GetHashCode()
				       ^ obj.DisplayName.GetHashCode();
			}

			// A null and an empty cron expression hash the same. Equals still tells them apart,
			// because it uses ==.
			if (!String.IsNullOrEmpty(obj.CronExpression))
			{
				return obj.FrequencyId.GetHashCode()
				       ^ obj.CronExpression.GetHashCode()
				       ^ obj.StartTime.GetHashCode()
				       ^ obj.EndTime.GetHashCode()
				       ^ obj.DisplayName.GetHashCode();
			}

			return obj.FrequencyId.GetHashCode()
			       ^ obj.StartTime.GetHashCode()
			       ^ obj.EndTime.GetHashCode()
			       ^ obj.DisplayName.GetHashCode();
		}
	}

	public class ScheduleGroupingComparer
	{
		public static bool GroupSchedulesPredicate(ISchedule p1, ISchedule p2)
		{
			// Start times on the same calendar day count as equal. For example, 08:00 and 17:30 on
			// one day make a group.
			var ret = GetThreeLastValuesOfCronExpression(p1) == GetThreeLastValuesOfCronExpression(p2)
			          && IsSchedulesStartTimeEqual(p1.StartTime, p2.StartTime)
			          && p1.DisplayName == p2.DisplayName
			          && p1.EndTime == p2.EndTime;
			if (p1 is TimePeriodSchedule && p2 is TimePeriodSchedule)
			{
				ret = ret && (p1 as TimePeriodSchedule).EnabledDuringTimePeriod == (p2 as TimePeriodSchedule).EnabledDuringTimePeriod;
			}

			return ret;
		}

		private static string GetThreeLastValuesOfCronExpression(ISchedule schedule)
		{
			if (!String.IsNullOrEmpty(schedule.CronExpression))
			{
				// Example: "0 15 10 ? * MON" splits into six fields, and Skip(2).Take(3) gives "10
				// ? *".
				var cronArray = schedule.CronExpression.Split(' ');
				//three last values - ignore two first, 0 and 1 index
				return string.Join(" ", cronArray.Skip(2).Take(3).ToArray());
			}

			// Two schedules without a cron expression both yield null here, so this part of the
			// predicate matches them.
			return null;
		}

		private static bool IsSchedulesStartTimeEqual(DateTime dt1, DateTime dt2)
		{
			return dt1.Date == dt2.Date; //hours, minutes and seconds does not matter
		}
	}
}
