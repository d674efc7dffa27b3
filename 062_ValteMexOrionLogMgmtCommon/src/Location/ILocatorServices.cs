/*
 * Contract for obtaining the local engine id and the log-entry location for a source type.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Common.Location
{
    public interface ILocatorServices
    {
        int GetEngineId();

        LogEntryLocationData GetLogEntryLocation(LogSourceType logSourceType);
    }
}
