/*
 * COM-visible read-only view of one recorded failure: a numeric code and its message text.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.Definitions
{
    [ComVisible(true)]
    [Guid("31DBD6D5-4362-4CDF-BFB2-4CF870680FA1")]
    public interface SQLiteError
    {
        int Number { get; }
        string Description { get; }
    }
}
