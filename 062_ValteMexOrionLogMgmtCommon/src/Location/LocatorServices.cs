/*
 * Resolves the engine id of the machine it runs on and uses it to look up log-entry location data
 * for a source type. GetEngineId asks the engine data layer once and keeps the result;
 * GetLogEntryLocation always goes through GetEngineId, so a location lookup also triggers the
 * engine lookup when needed. Lookup failures are logged rather than thrown, leaving the id at
 * zero.
 */
using System;
using Castle.Core;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Common.Location
{
    public class LocatorServices : ILocatorServices
    {
        private static readonly Log Log = new Log();
        private readonly IEngineDAL engineDAL;
        private readonly ILogEntryLocationDataDal logEntryLocationDataDal;
        /// <summary>
        /// Zero means "not loaded yet", so a failed or zero lookup is retried on the next call, and
        /// a non-zero id is kept for the lifetime of the instance.
        /// </summary>
        private int engineId;

        public LocatorServices(IEngineDAL engineDAL, ILogEntryLocationDataDal logEntryLocationDataDal)
        {
            this.engineDAL = engineDAL ?? throw new ArgumentNullException("engineDAL");
            this.logEntryLocationDataDal = logEntryLocationDataDal ?? throw new ArgumentNullException("logEntryLocationDataDal");
        }

        public int GetEngineId()
        {
            if (engineId == 0)
            {
                try
                {
                    engineId = engineDAL.GetMyEngineId();

                    if (engineId == 0)
                    {
                        Log.Warn("Unable to load the polling engine Id using the machine's name:'" + Environment.MachineName + "'");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("GetEngineId failed.", ex);
                }
            }

            return engineId;
        }

        /// <summary>
        /// The engine id passed to the location lookup can be zero when the engine lookup failed;
        /// the data layer receives it unchanged.
        /// </summary>
        public LogEntryLocationData GetLogEntryLocation(LogSourceType logSourceType)
        {
            return this.logEntryLocationDataDal.GetLocationData(GetEngineId(), logSourceType);
        }
    }

    /// <summary>
    /// Location pair returned by the location data layer: a 16-bit location id and a one-byte
    /// source id.
    /// </summary>
    public class LogEntryLocationData
    {
        public Int16 LocationId { get; set; }

        public byte SourceId { get; set; }
    }
}
