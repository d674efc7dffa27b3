/*
 * Adds a Read that maps an IDataReader to T; T is covariant through out, so a query of a derived
 * type can be used as a query of its base.
 */
using System.Data;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public interface ISqlDbQuery<out T> : ISqlDbCommand
    {
        T Read(IDataReader dataReader);
    }
}
