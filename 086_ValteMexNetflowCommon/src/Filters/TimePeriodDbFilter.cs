/*
 * Holds one time range for database queries, together with a sample length in minutes, an
 * include-end flag and an aggregation flag. It is built either from values or by parsing a
 * "TD:start~end,sampleMinutes,includeEndTime,canUseAggregated" string. Both paths end in
 * AdjustTimes, which derives StartTime and EndTime and their UTC twins by shifting the stored
 * times back by SampleMinutes. FilterID and FilterIDs rebuild the string form from the stored
 * times, so a parsed filter round-trips.
 */
using ValteMex.Logging;
namespace ValteMex.Netflow.Common.Filters
{
    public class TimePeriodDbFilter : ITimePeriodFilter, INetflowFilter
	{
		/// <summary>
		/// These fields keep the range as given; the public StartTime and EndTime hold the shifted
		/// values from AdjustTimes.
		/// </summary>
		private System.DateTime startTimeOriginal;
		private System.DateTime endTimeOriginal;
		private System.DateTime startTimeOriginalUtc;
		private System.DateTime endTimeOriginalUtc;

		/// <summary>
		/// Copies the times unchanged into both the local and the UTC fields, with no conversion.
		/// It performs none of the string constructor's checks on sampleMinutes or on time order.
		/// </summary>
		public TimePeriodDbFilter(System.DateTime startTime, System.DateTime endTime, int sampleMinutes,
		                          bool includeEndTime, bool canUseAggregated)
		{
            log.DebugFormat("Creating TimePeriodDbFilter. startTime: {0}, endTime: {1}, sampleMinutes: {2}, includeEndTime: {3}, canUseAggregated: {4}",
                startTime, endTime, sampleMinutes, includeEndTime, canUseAggregated);
			this.startTimeOriginal = startTime;
			this.endTimeOriginal = endTime;
            this.startTimeOriginalUtc = startTime;
            this.endTimeOriginalUtc = endTime;
			this.SampleMinutes = sampleMinutes;
			this.IncludeEndTime = includeEndTime;
			this.CanUseAggregated = canUseAggregated;
			this.AdjustTimes();
		}

		public TimePeriodDbFilter(string filterId)
		{
            log.Debug("Parsing filterID: " + filterId);
            if (System.String.IsNullOrEmpty(filterId))
            {
                throw new System.ArgumentException("filterId must not be null or empty");
            }
            if (filterId.StartsWith("TD:"))
            {
                filterId = filterId.Substring(3);
            }
            else
            {
                throw new System.ArgumentException("Invalid format of TimePeriodDb filterId: " + filterId);
            }
			// The limit of 4 puts everything after the third comma into parts[3]. For example,
			// "A~B,5,True,False,x" leaves "False,x" there, which fails bool.TryParse.
			string[] parts = filterId.Split(new[] { ',' }, 4);
			if (parts.Length != 4)
			{
				throw new System.ArgumentException("Invalid filter format - it has to have four parts separated by comma.");
			}

			string startEndTimes = parts[0];

			if (startEndTimes.Contains("~"))
			{
				// The index is taken from filterId rather than startEndTimes. Because parts[0] is
				// a prefix of filterId and contains "~", the first "~" sits at the same position
				// in both.
				string startTimeString = startEndTimes.Substring(0, filterId.IndexOf("~"));
				string endTimeString = startEndTimes.Substring(filterId.IndexOf("~") + 1);
                string invariantDateTimeFormat = System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern;
                // With AssumeUniversal alone, the parsed UTC text is converted to local time, so
                // these fields hold local times; for example "12:00:00" parsed on a UTC+2 host
                // gives 14:00 local.
                if (!System.DateTime.TryParseExact(startTimeString, invariantDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.startTimeOriginal) ||
					!System.DateTime.TryParseExact(endTimeString, invariantDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.endTimeOriginal))
				{
					throw new System.ArgumentException("Time period has to be in sortable UTC format");
				}
                // Adding AdjustToUniversal keeps the same text as a UTC value, so 12:00 stays
                // 12:00 with Kind Utc.
                this.startTimeOriginalUtc = System.DateTime.ParseExact(startTimeString, invariantDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
                this.endTimeOriginalUtc = System.DateTime.ParseExact(endTimeString, invariantDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
                
				// Equal start and end times are allowed; only a start after the end is rejected.
				if (this.startTimeOriginal > this.endTimeOriginal)
				{
					throw new System.InvalidOperationException("Start time has to be less than or equal to end time");
				}
			}
			else
			{
				throw new System.ArgumentException("Invalid time filter, it has to be in A~B format, where A and B are times in sortable UTC format");
			}

			int sampleMinutes;
			if (!int.TryParse(parts[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture,
			                  out sampleMinutes))
			{
				throw new System.InvalidOperationException("Invalid sample minutes format.");
			}
			// Zero or negative values are rejected; AdjustTimes subtracts this value from the
			// start time, and from the end time unless IncludeEndTime is true.
			if (sampleMinutes <= 0)
			{
				throw new System.InvalidOperationException("SampleMinutes has to be greater than zero.");
			}

			this.SampleMinutes = sampleMinutes;

			bool includeEndTime;
			// bool.TryParse accepts "True" or "False" in any case, which matches what
			// BuildFilterId writes through bool formatting.
			if (!bool.TryParse(parts[2], out includeEndTime))
			{
				throw new System.InvalidOperationException("Invalid include end time format");
			}

			this.IncludeEndTime = includeEndTime;

			bool canUseAggregated;
			if (!bool.TryParse(parts[3], out canUseAggregated))
			{
				throw new System.InvalidOperationException("Invalid include end time format");
			}

			this.CanUseAggregated = canUseAggregated;
            log.DebugFormat("FilterID parsed. startTime: {0}, endTime: {1}, sampleMinutes: {2}, includeEndTime: {3}, canUseAggregated: {4}",
                this.startTimeOriginal, this.endTimeOriginal, this.SampleMinutes, this.IncludeEndTime, this.CanUseAggregated);
            this.AdjustTimes();
		}

		public System.DateTime StartTime { get; private set; }
		public System.DateTime EndTime { get; private set; }

        public System.DateTime StartTimeUtc { get; private set; }
        public System.DateTime EndTimeUtc { get; private set; }

		public int SampleMinutes { get; private set; }
		public bool IncludeEndTime { get; private set; }

		public bool CanUseAggregated { get; private set; }

		public bool IsViewDefinition
		{
			get { return false; }
		}

		public string FilterID
		{
			// Recomputed on each read from the stored times, so it always reflects the current
			// range.
			get { return string.Format("{0}{1}", this.Prefix, BuildFilterId()); }
		}

		public string GetName(string id)
		{
			// The id argument is ignored, and the range is formatted with the current culture's
			// default date-time format.
			return string.Format("{0} - {1}", this.startTimeOriginal, this.endTimeOriginal);
		}

		public string[] FilterIDs
		{
			get { return new string[] { BuildFilterId() }; }
		}

		public bool IsExclusive
		{
			get { return false; }
		}

		public string Prefix
		{
			get { return "TD:"; }
		}

		/// <summary>
		/// A time-period filter holds one range, so adding or removing IDs always throws.
		/// </summary>
		public void Include(string[] ids)
		{
			throw new System.InvalidOperationException("Multiple-TimePeriod filters are not supported.");
		}

		public void Exclude(string[] ids)
		{
			throw new System.InvalidOperationException("Multiple-TimePeriod filters are not supported.");
		}

		public bool IsBidirectional
        {
            get { return false;  } 
        }

        /// <summary>
        /// Neither constructor assigns this property, so it stays null.
        /// </summary>
        public IFiltersNameProvider FiltersNameProvider { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} - {1} (adjusted: {2} - {3}), SampleMinutes: {4}, IncludeEnd: {5}, CanUseAggregated: {6}",
			                     this.startTimeOriginal.ToString("s"), this.endTimeOriginal.ToString("s"), this.StartTime.ToString("s"),
			                     this.EndTime.ToString("s"), this.SampleMinutes, this.IncludeEndTime, this.CanUseAggregated);
		}

		private void AdjustTimes()
		{
			// For example, with start 10:00, end 11:00 and SampleMinutes 5, StartTime is 09:55 and
			// EndTime is 10:55, or 11:00 when IncludeEndTime is true.
			this.StartTime = this.startTimeOriginal.Subtract(System.TimeSpan.FromMinutes(this.SampleMinutes));
			if (IncludeEndTime)
			{
				this.EndTime = this.endTimeOriginal;
			}
			else
			{
				this.EndTime = this.endTimeOriginal.Subtract(System.TimeSpan.FromMinutes(this.SampleMinutes));
			}
            log.DebugFormat("Times are adjusted: originalStart: {0}, adjustedStart: {1}, originalEnd: {2}, adjustedEnd: {3}",
                this.startTimeOriginal, this.StartTime, this.endTimeOriginal, this.EndTime);

            // The UTC pair follows the same rule, computed from its own stored values.
            this.StartTimeUtc = this.startTimeOriginalUtc.Subtract(System.TimeSpan.FromMinutes(this.SampleMinutes));
            if (IncludeEndTime)
            {
                this.EndTimeUtc = this.endTimeOriginalUtc;
            }
            else
            {
                this.EndTimeUtc = this.endTimeOriginalUtc.Subtract(System.TimeSpan.FromMinutes(this.SampleMinutes));
            }
            log.DebugFormat("UTC Times are adjusted: originalStart: {0}, adjustedStart: {1}, originalEnd: {2}, adjustedEnd: {3}",
                this.startTimeOriginalUtc, this.StartTimeUtc, this.endTimeOriginalUtc, this.EndTimeUtc);
		}

		private string BuildFilterId()
		{
			// ToUniversalTime turns the local times from parsing back into the UTC text they came
			// from. A value passed with DateTimeKind.Unspecified is treated as local here.
			return string.Format("{0}~{1},{2},{3},{4}",
			                     this.startTimeOriginal.ToUniversalTime().ToString("s"), this.endTimeOriginal.ToUniversalTime().ToString("s"), this.SampleMinutes,
			                     this.IncludeEndTime, this.CanUseAggregated);
		}

		/// <summary>
		/// As a static initializer, this creates the logger before either constructor writes its
		/// first debug line.
		/// </summary>
		private static Log log = new Log();
	}
}
