/*
 * Data for one log entry level: numeric id, source id, name and display name.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class LogEntryLevel : ILogEntryLevel
    {
        public short LogEntryLevelID { get; set; }
        public byte LogEntrySourceID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
