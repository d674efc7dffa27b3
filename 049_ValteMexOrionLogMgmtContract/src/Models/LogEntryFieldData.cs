/*
 * Holds one log entry field: id, format, value and a do-not-persist flag, with the storage type
 * derived from the format.
 */
using ValteMex.Orion.LogMgmt.Contract.Extensions;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class LogEntryFieldData : ILogEntryFieldData
    {
        public LogEntryFieldData(DataFormat format, FieldValue value) 
            : this(format, value, false)
        {
        }

        /// <summary>
        /// Uses field id 0, then replaces the false that the main constructor sets.
        /// </summary>
        public LogEntryFieldData(DataFormat format, FieldValue value, bool doNotPersist)
            : this(0, format, value)
        {
            DoNotPersist = doNotPersist;
        }

        [Newtonsoft.Json.JsonConstructor]
        public LogEntryFieldData(short logEntryFieldId, DataFormat format, FieldValue value)
        {
            this.LogEntryFieldId = logEntryFieldId;
            this.Format = format;
            this.Value = value;

            // Type has no setter and Format is read-only, so the two stay in step; for example
            // JsonArray gives Text.
            Type = format.ToDataType();
            DoNotPersist = false;
        }

        public short LogEntryFieldId { get; set; }

        public FieldValue Value { get; set; }

        public DataType Type { get; }

        public DataFormat Format { get; }

        public bool DoNotPersist
        {
            get;
            set;
        }
    }
}
