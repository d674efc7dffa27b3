using System;

namespace ValteMex.Data.SQL
{
    /// <summary>
    /// One executed statement as reported to listeners: its text, its parameters as text and how
    /// long it took.
    /// </summary>
    public class SqlExecutedEventArgs : EventArgs
    {
        public string Sql { get; set; }

        public string SqlParameters { get; set; }

        public TimeSpan QueryTime { get; set; }
    }
}
