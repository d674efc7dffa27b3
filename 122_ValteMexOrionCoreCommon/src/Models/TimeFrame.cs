using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Extension methods for the generated type DayNames
	/// </summary>
	public static class DayNamesExtension
	{
		/// <summary>
		/// Convert from DayNames to DayOfWeek
		/// </summary>
		public static System.DayOfWeek ToDayOfWeek(this DayNames me)
		{
			// substract 1 to get proper mapping, DayOfWeek starts with 0 Sunday and DayNames starts with 1 Sunday
			return (System.DayOfWeek)(me - 1);
		}

		/// <summary>
		/// Convert from DayOfWeek to DayNames
		/// </summary>
		public static DayNames ToDayNames(this System.DayOfWeek me)
		{
			// add 1 to get proper mapping
			return (DayNames)(me + 1);
		}
	}

	[DataContract(Name = "TimeFrame", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[System.Serializable()]
	public class TimeFrame
	{
		public TimeFrame()
		{
			WeekDays = new System.Collections.Generic.Dictionary<int, bool>();
		}

		[DataMember(Name = "Id")]
		public int Id { get; set; }

		[DataMember(Name = "Name")]
		public string Name { get; set; }

		[DataMember(Name = "StartTime")]
		public System.DateTime? StartTime { get; set; }

		[DataMember(Name = "EndTime")]
		public System.DateTime? EndTime { get; set; }

		[DataMember(Name = "WeekDays")]
		/// <summary>
		/// KEY: Dictionary {<see cref="DayNames">day</see>, <see langword="bool" />} , VALUE:<see langword="true" /> for whole day, <see langword="false" /> for just a time from StartTime to EndTime
		/// </summary>
		public System.Collections.Generic.IDictionary<int, bool> WeekDays { get; set; }

		public bool HasWholeDays()
		{
			if (WeekDays != null)
			{
				// True if at least one listed day is marked as a whole day.
				return System.Linq.Enumerable.Any(WeekDays, (weekDay => weekDay.Value));
			}
			return false;
		}

		public System.Collections.Generic.List<DayNames> GetTimeFrameDays(bool wholeDays)
		{
			System.Collections.Generic.List<DayNames> days = new System.Collections.Generic.List<DayNames>();
			if (WeekDays != null)
			{
				// Keys are cast straight to DayNames, so they must hold DayNames values.
				foreach (var weekDay in System.Linq.Enumerable.Where(WeekDays, (d => d.Value.Equals(wholeDays))))
				{
					days.Add((DayNames)weekDay.Key);
				}
			}

			return days;
		}

		/// <summary>
		/// The moment is converted to UTC first, so the day and time of day are both judged in UTC,
		/// not local time.
		/// </summary>
		public bool IsInTimeFrame(System.DateTime dateTime)
		{
			System.DateTime universalTime = dateTime.ToUniversalTime();

			int day = (int)DayNamesExtension.ToDayNames(universalTime.DayOfWeek);

			// WeekDays throws if null here, unlike the other methods, which treat null as no days.
			if (WeekDays.ContainsKey(day))
			{
				if (WeekDays[day]) // whole day
				{
					return true;
				}

				// if not whole day - partial day
				if (StartTime.HasValue && EndTime.HasValue)
				{
					System.TimeSpan currentTime = universalTime.TimeOfDay;
					bool inTimeFrame = false;
					// Start after end means the window wraps past midnight, e.g. 22:00 to 06:00
					// includes 23:30 and 05:00 but not 12:00. Only TimeOfDay is compared here,
					// including in the order test.
					if (StartTime.Value.TimeOfDay <= EndTime.Value.TimeOfDay)
					{
						// Both ends are inclusive.
						inTimeFrame = currentTime >= StartTime.Value.TimeOfDay && currentTime <= EndTime.Value.TimeOfDay;
					}
					else
					{
						inTimeFrame = currentTime >= StartTime.Value.TimeOfDay || currentTime <= EndTime.Value.TimeOfDay;
					}

					return inTimeFrame;
				}

				return true;
			}

			// this day is not defined in TimeFrameDays
			return false;
		}
	}
}
