/*
 * Settable record of one log source: byte ID, type, name, retention days and a detail-page flag.
 */
namespace ValteMex.Orion.LogMgmt.Contract.DAL.Models
{
    public class LogEntrySource
    {
        public byte LogEntrySourceID { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }

        public short RetentionPeriodInDays { get; set; }

        public bool DetailPageEnabled { get; set; }
    }
}
