using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// A field of an event type (EventField row) and its data type, stored as its number.
    /// </summary>
    [Serializable]
    public class event_field {
        public enum enumFieldType { dbString = 1, dbInteger = 2 }

        public UInt32 EFID;
        public string Name;
        public enumFieldType EFDTID;
    }
}
