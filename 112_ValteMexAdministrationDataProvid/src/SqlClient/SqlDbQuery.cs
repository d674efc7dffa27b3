/*
 * Adds a Read step to SqlDbCommand that turns a data reader into a T.
 */
using System.Data;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public abstract class SqlDbQuery<T> : SqlDbCommand, ISqlDbQuery<T>
    {
        protected SqlDbQuery()
        {
        }

        public abstract T Read(IDataReader dataReader);
    }
}
