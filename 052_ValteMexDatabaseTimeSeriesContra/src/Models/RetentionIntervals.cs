namespace ValteMex.Database.TimeSeries.Contracts.Models
{
    using System;

    /// <summary>
    /// Represents retention intervals for detailed, hourly and daily data.
    /// </summary>
    public sealed class RetentionIntervals
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RetentionIntervals"/> class.
        /// </summary>
        /// <param name="detailRetentionDays">Number of days to keep high level of detail.</param>
        /// <param name="hourlyRetentionDays">Number of days to keep hourly level of detail.</param>
        /// <param name="dailyRetentionDays">Number of days to keep daily level of detail.</param>
        public RetentionIntervals(int detailRetentionDays, int hourlyRetentionDays, int dailyRetentionDays)
        {
            // Zero is accepted for every interval and only negative counts are rejected. The three
            // checks run in order, so the first negative argument is the one named in the
            // exception.
            if (detailRetentionDays < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(detailRetentionDays));
            }

            if (hourlyRetentionDays < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(hourlyRetentionDays));
            }

            if (dailyRetentionDays < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(dailyRetentionDays));
            }

            // No ordering between the three intervals is enforced. Detail may be kept longer than
            // hourly or daily, and such values are stored exactly as given.
            DetailRetentionDays = detailRetentionDays;
            HourlyRetentionDays = hourlyRetentionDays;
            DailyRetentionDays = dailyRetentionDays;
        }

        /// <summary>
        /// Gets a number of days to keep high level of detail.
        /// </summary>
        public int DetailRetentionDays { get; }

        /// <summary>
        /// Gets a number of days to keep hourly level of detail.
        /// </summary>
        public int HourlyRetentionDays { get; }

        /// <summary>
        /// Gets a number of days to keep daily level of detail.
        /// </summary>
        public int DailyRetentionDays { get; }
    }
}
