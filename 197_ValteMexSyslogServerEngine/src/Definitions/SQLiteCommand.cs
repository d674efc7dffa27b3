/*
 * COM-visible contract for a command that runs CommandText over an ActiveConnection; Execute
 * returns no result, not even an affected-row count.
 */
using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.Implementation.SQLite;

namespace ValteMex.SyslogServer.Engine.Definitions
{
    [ComVisible(true)]
    [Guid("1E725CB4-2802-4AAD-B1D4-7DBB9A0F71D4")]
    public interface SQLiteCommand
    {
        SQLiteConnection ActiveConnection { get; set; }
        string CommandText { get; set; }
        int CommandTimeout { get; set; }
        void Execute();
    }

}
