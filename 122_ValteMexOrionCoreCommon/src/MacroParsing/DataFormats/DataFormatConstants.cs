/*
 * Holds the string identifiers that the data formatters return from their ID property.
 * SwisEntityMacroParserPlugin compares a macro definition's OutputDataType against DateTime,
 * ignoring case, to decide whether a queried column is wrapped in ToLocal. Each value is the
 * literal text that has to match, so renaming a constant is harmless but changing its string
 * changes what matches.
 */
namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    /// <summary>
    /// The class holds only constants and is used purely as a namespace for them.
    /// </summary>
    public class DataFormatConstants
    {
        public const string AuditActionType = "AuditActionType";
        public const string Bandwidth = "Bandwidth";
        public const string Bytes = "Bytes";
        public const string ResponceTime = "ResponceTime";
        public const string Date = "Date";
        public const string DateTime = "DateTime";
        /// <summary>
        /// The value here is "Dow", so this ID does not read the same as the constant's name.
        /// </summary>
        public const string DayOfWeek = "Dow";
        public const string Direction = "Direction";
        public const string FailoverState = "FailoverState";
        public const string Macaddress = "Macaddress";
        public const string Month = "Month";
        public const string StatsName = "StatsName";
        public const string Status = "Status";
        public const string SyncState = "SyncState";
        public const string Time = "Time";
        public const string TrueFalse = "TrueFalse";
        public const string Vendor = "Vendor";
        public const string Year = "Year";
        public const string YesNo = "YesNo";
        public const string OriginalValue = "OriginalValue";
        public const string Percent = "Percent";
        public const string OrchestratorType = "OrchestratorType";
        public const string SdWanHAMode = "SdWanHAMode";
        public const string SdWanHARole = "SdWanHARole";
    }
}
