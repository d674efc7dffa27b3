/*
 * Data access for log entry location data: lookup by engine and log type, listing all entries, or
 * a try-get by short id.
 */
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Common.Location
{
    public interface ILogEntryLocationDataDal
    {
        LogEntryLocationData GetLocationData(int engineId, LogSourceType logType);
        IEnumerable<LogEntryLocationData> GetLocationData();

        bool TryGetLocationData(short logEntryLocationID, out LogEntryLocationData data);
    }
}
