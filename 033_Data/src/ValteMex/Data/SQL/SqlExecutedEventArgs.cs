using System;

namespace ValteMex.Data.SQL
{
    /// <summary>
    /// One query run through SqlHelper (or a SWIS call reported the same way): its text, its
    /// parameters as text and how long it took.
    /// </summary>
    public class SqlExecutedEventArgs : EventArgs
    {
        public string Sql { get; set; }

        public string SqlParameters { get; set; }

        public TimeSpan QueryTime { get; set; }

        public string StackTrace { get; set; }
    }
}
