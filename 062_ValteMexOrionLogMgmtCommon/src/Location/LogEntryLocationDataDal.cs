/*
 * Reads log entry location records from log storage through the storage controller in three ways:
 * one record chosen by a stored procedure for an engine and log type, all records, or one record
 * by id. FromReader maps each row into a location id and a source id. The first two lookups log
 * and rethrow any failure, while the id lookup logs failures and reports them as a false result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Common.Storage;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.Utility;

namespace ValteMex.Orion.LogMgmt.Common.Location
{
    public class LogEntryLocationDataDal : ILogEntryLocationDataDal
    {
        private static readonly Log Log = new Log();
        private readonly ILogStorageController logStorageController;
        private readonly IDateTimeProvider dateTimeProvider;

        public LogEntryLocationDataDal(ILogStorageController logStorageController, IDateTimeProvider dateTimeProvider)
        {
            this.logStorageController = logStorageController ?? throw new ArgumentNullException("logStorageController");
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException("dateTimeProvider");
        }

        /// <summary>
        /// Passes the log type by name and the current UTC time from the provider; only the first
        /// returned row is used. When no row comes back, InvalidDataException is raised, and the
        /// catch below logs and rethrows it like any other error.
        /// </summary>
        public LogEntryLocationData GetLocationData(int engineId, LogSourceType logType)
        {
            try
            {
                using (SqlCommand storedProcCommand = logStorageController.GetStoredProcCommand("OrionLog_GetLogEntryLocation"))
                {
                    storedProcCommand.Parameters.AddWithValue("@Type", logType.ToString());
                    storedProcCommand.Parameters.AddWithValue("@EngineId", engineId);
                    storedProcCommand.Parameters.AddWithValue("@CurrentTime", dateTimeProvider.GetUtcDateTime());
                    using (IDataReader dataReader = logStorageController.ExecuteReader(storedProcCommand))
                    {
                        if (dataReader.Read())
                        {
                            return LogEntryLocationDataDal.FromReader(dataReader);
                        }
                        throw new InvalidDataException(string.Format("No location information was returned for EngineId '{0}' and log type '{1}'.", engineId, logType));
                    }
                }
            }
            catch (Exception ex)
            {
                LogEntryLocationDataDal.Log.Error("Failed to retrieve Location information.", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads every row into a list, so an empty table gives an empty list. On a failure, rows
        /// already read are discarded because the exception is rethrown.
        /// </summary>
        public IEnumerable<LogEntryLocationData> GetLocationData()
        {
            List<LogEntryLocationData> result = new List<LogEntryLocationData>();
            try
            {
                using (SqlCommand textCommand = logStorageController.GetTextCommand("SELECT LogEntryLocationID, LogEntrySourceID FROM OrionLog_LogEntryLocation"))
                {
                    using (IDataReader dataReader = logStorageController.ExecuteReader(textCommand))
                    {
                        while (dataReader.Read())
                        {
                            result.Add(LogEntryLocationDataDal.FromReader(dataReader));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEntryLocationDataDal.Log.Error("Failed to retrieve Location information.", ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns false both when no row matches and when the query fails, leaving data null in
        /// either case; errors are logged, not thrown.
        /// </summary>
        public bool TryGetLocationData(short logEntryLocationID, out LogEntryLocationData data)
        {
            data = null;
            try
            {
                using (SqlCommand textCommand = logStorageController.GetTextCommand("SELECT LogEntryLocationID, LogEntrySourceID FROM OrionLog_LogEntryLocation WHERE LogEntryLocationID = @id"))
                {
                    textCommand.Parameters.AddWithValue("id", logEntryLocationID);
                    using (IDataReader dataReader = logStorageController.ExecuteReader(textCommand))
                    {
                        if (dataReader.Read())
                            data = LogEntryLocationDataDal.FromReader(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                LogEntryLocationDataDal.Log.Error(string.Format("No location information was returned for LogEntryLocationID '{0}'.", logEntryLocationID), ex);
            }
            return data != null;
        }

        /// <summary>
        /// LogEntryLocationID goes through Convert.ToInt16, which accepts any numeric column type
        /// but throws OverflowException outside -32768 to 32767. LogEntrySourceID is read with
        /// GetByte, so that column must come back as a byte (tinyint). A missing column name makes
        /// GetOrdinal throw.
        /// </summary>
        private static LogEntryLocationData FromReader(IDataReader reader)
        {
            return new LogEntryLocationData()
            {
                LocationId = Convert.ToInt16(reader[reader.GetOrdinal("LogEntryLocationID")]),
                SourceId = reader.GetByte(reader.GetOrdinal("LogEntrySourceID"))
            };
        }
    }
}
