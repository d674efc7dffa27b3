using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// An event type (EventType row): the table it is stored in, its display name and its fields.
    /// </summary>
    [Serializable]
    public class event_type {
        public UInt32 ETID;
        public string EntityName, EventName;
        public event_field[] items;
    }
}
