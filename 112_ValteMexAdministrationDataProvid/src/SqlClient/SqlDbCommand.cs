/*
 * Base for SQL commands: subclasses supply the text, and IsProcedure stays false unless a subclass
 * sets it.
 */
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public abstract class SqlDbCommand : ISqlDbCommand
    {
        public virtual bool IsProcedure { get; protected set; }

        protected SqlDbCommand()
        {
        }

        public abstract string GetSqlQuery();
    }
}
