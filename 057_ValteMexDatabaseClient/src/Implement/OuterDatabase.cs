/*
 * Database client that hands context creation, connection wrapping and connection opening to
 * another database behavior, while keeping DatabaseClient's own open, cleanup and command logic.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Implement
{
    // An outer database behavior is inheritented by a "client"
    [BehaviorAPI("OuterDatabase")]
    public class OuterDatabase<TDbConnection> : DatabaseClient<TDbConnection>
        where TDbConnection : class, IDbConnection
    {
        private readonly IDatabaseBehavior<TDbConnection> InnerDatabase;

        public OuterDatabase(IDatabaseBehavior<TDbConnection> database)
        {
            this.InnerDatabase = database ?? throw new ArgumentNullException(nameof(database));
        }

        /// <summary>
        /// These overrides call the inner object's IDatabaseBehavior members, which for an inner
        /// DatabaseClient reach its protected hooks, so for example CommonDatabase's
        /// OpenAsync-based open is kept.
        /// </summary>
        protected override IConnectionContext<TDbConnection> CreateContext()
        {
            return InnerDatabase.CreateContext();
        }

        protected override IConnection<TDbConnection> CreateAdapter(TDbConnection connection)
        {
            return InnerDatabase.CreateAdapter(connection);
        }

        protected override void UnsafeOpenConnection(TDbConnection connection)
        {
            InnerDatabase.UnsafeOpenConnection(connection);
        }

        protected override Task ConnectionOpenAsync(TDbConnection connection, CancellationToken cancel)
        {
            return InnerDatabase.UnsafeOpenConnectionAsync(connection, cancel);
        }
    }
}
