using System;

namespace ValteMex.OrionImprovement.Client
{
    /// <summary>
    /// One recorded step: an event of a type, with its outcome and duration, at a UTC time.
    /// </summary>
    public class OipEvent
    {
        public string EventType { get; set; }
        public string EventName { get; set; }
        public string Message { get; set; }
        public bool Succeeded { get; set; }
        public long DurationMs { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
