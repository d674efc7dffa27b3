/*
 * Runs a caller's action against one FluentSqlClient, built from an ISqlClient factory, and then
 * commits. The whole call is timed when debug logging is on.
 */
using ValteMex.Logging;
using System;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    class SqlClientWrapper : IDisposable, ISqlClientWrapper
    {
        private static readonly Log Log = new Log();

        private readonly FluentSqlClient sqlClient;

        public SqlClientWrapper(Func<ISqlClient> sqlClientFactoryMethod)
        {
            sqlClient = new FluentSqlClient(sqlClientFactoryMethod);
        }

        public void ExecuteInTransaction(Action<IFluentSqlClient> action)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteInTransaction completed in " + ts), Log.IsDebugEnabled))
            {
                Log.Debug("ExecutingInTransaction started.");
                // Commit is reached only if the action returns normally; an exception skips it and
                // leaves the cleanup to Dispose.
                action(sqlClient);
                sqlClient.Commit();
            }
        }

        public void Dispose()
        {
            sqlClient?.Dispose();
        }
    }
}
