using System;
using System.Globalization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
	/// <summary>
	/// The name under which a schedule (frequency) is shown: its display name, or its cron
	/// expression when it has none; with its time period when asked.
	/// </summary>
	internal static class CronHelper
	{
		public static string GetFrequencyName(ISchedule schedule, bool withPeriod)
		{
			if (schedule == null) throw new ArgumentNullException(nameof(schedule));

			var name = string.IsNullOrEmpty(schedule.DisplayName) ? schedule.CronExpression : schedule.DisplayName;
			if (!withPeriod)
				return name;

			var start = schedule.StartTime.ToString("g", CultureInfo.CurrentCulture);
			return schedule.EndTime.HasValue
				? string.Format(CultureInfo.CurrentCulture, "{0} ({1} - {2})", name, start, schedule.EndTime.Value.ToString("g", CultureInfo.CurrentCulture))
				: string.Format(CultureInfo.CurrentCulture, "{0} ({1})", name, start);
		}
	}
}
