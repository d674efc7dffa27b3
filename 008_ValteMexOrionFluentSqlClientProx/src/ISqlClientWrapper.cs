/*
 * Runs a caller's action against an IFluentSqlClient inside a transaction.
 */
using System;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    interface ISqlClientWrapper
    {
        void ExecuteInTransaction(Action<IFluentSqlClient> action);
    }
}
