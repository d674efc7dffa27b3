/*
 * Log level with a short ID, names and a byte source ID, the same width as
 * LogEntrySource.LogEntrySourceID.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface ILogEntryLevel
    {
        Int16 LogEntryLevelID { get; set; }
        Byte LogEntrySourceID { get; set; }
        String Name { get; set;  }
        String DisplayName { get; set; }
    }
}
