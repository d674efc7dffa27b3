/*
 * Lists diagnostic commands and runs one by name with parameters, a where condition and ordering,
 * returning a DataTable; it also exposes the database folder.
 */
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Netflow.FastBit.Contract
{
    public interface IFastBitDiagnosticConnection
    {
        IEnumerable<FastBitSysCommandInfo> GetDiagCommandsList();

        DataTable ExecuteDiagCommand(string commandName,
            string[] parameters, string whereCondition, string orderBy);

        string DatabaseFolder { get;}
    }
}
