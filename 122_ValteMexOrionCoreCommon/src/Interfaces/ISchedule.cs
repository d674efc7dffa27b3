using System;

namespace ValteMex.Orion.Core.Models.Interfaces
{
    /// <summary>
    /// Represents a schedule for executing an operation at predefined times.
    /// </summary>
    public interface ISchedule : IEquatable<ISchedule>
    {
        /// <summary>
        /// Gets or sets the frequency id.
        /// </summary>
        int FrequencyId { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        DateTime? EndTime { get; set; }

        /// <summary>
        /// Gets or sets the cron expression.
        /// </summary>
        string CronExpression { get; set; }
        
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        string DisplayName { get; set; }
    }
}
