/*
 * COM-visible contract that wraps a System.Data.SQLite connection. The inner connection is hidden
 * from COM, which sees only the connection string, timeouts, a settable State, an Errors list and
 * Open/Close.
 */
using System.Data.SQLite;
using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.Implementation.SQLite;

namespace ValteMex.SyslogServer.Engine.Definitions
{
    [ComVisible(true)]
    [Guid("DE729078-D7FD-4C01-A573-04DA2F49A599")]
    public interface SQLiteConnection
    {
        [ComVisible(false)]
        System.Data.SQLite.SQLiteConnection SQLiteConnection { get; }
        string ConnectionString { get; set; }
        int CommandTimeout { get; set; }
        int ConnectionTimeout { get; set; }
        SQLiteObjectStateEnum State { get; set; }
        SQLiteErrors Errors { get; }
        void Open();
        void Close();
    }
}
