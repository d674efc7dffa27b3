/*
 * Takes its Add and Clear from Collection<SQLiteError>, which satisfies the SQLiteErrors contract
 * with no extra code.
 */
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.Definitions;

namespace ValteMex.SyslogServer.Engine.Implementation.SQLite
{
    [ComVisible(true)]
    [Guid("B90FD4F5-BB86-4782-BDD0-3C09FFC2BDF4")]
    public class SQLiteErrorsImpl : Collection<SQLiteError>, SQLiteErrors
    { }
}
