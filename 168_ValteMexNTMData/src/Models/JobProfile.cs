using System;
using ValteMex.NTM.Common.Enums.Merging;

namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// A scheduled discovery job stored in the map: its serialized configuration and schedule.
    /// </summary>
    public class JobProfile
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string SerializedJobConfig { get; set; }

        public TimeSpan Frequency { get; set; }

        public string CronExpresssion { get; set; }

        public DateTime DateModified { get; set; }

        public string LatestJobResult { get; set; }

        public DiscoverySavingMode DiscoverySavingMode { get; set; }

        public DateTime StartDate { get; set; }
    }
}
