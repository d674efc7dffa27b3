/*
 * Mutable error record whose setters let the command and connection classes fill in an exception's
 * HResult and message.
 */
using System;
using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.Definitions;

namespace ValteMex.SyslogServer.Engine.Implementation.SQLite
{
    [ComVisible(true)]
    [Guid("3705A027-F5F5-4BC9-84DF-E65FCC9A7DF6")]
    public class SQLiteErrorImpl : SQLiteError
    {
        public int Number { get; set; }
        public string Description { get; set; }
    }
}
