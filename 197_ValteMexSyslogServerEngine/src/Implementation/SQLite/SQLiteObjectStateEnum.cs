/*
 * COM-visible connection states with fixed values. SQLiteConnectionImpl moves from Connecting to
 * Open, or to Closed on failure or Close.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.Implementation.SQLite
{
    [ComVisible(true)]
    [Guid("7D6C7342-8A72-4C42-A1D1-C46C164197C6")]
    public enum SQLiteObjectStateEnum
    {
        sqliteStateClosed = 0,
        sqliteStateConnecting = 1,
        sqliteStateExecuting = 2,
        sqliteStateFetching = 3,
        sqliteStateOpen = 4
    }
}
