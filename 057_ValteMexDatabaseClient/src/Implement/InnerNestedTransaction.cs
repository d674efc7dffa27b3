/*
 * Nested transaction scope that shares its outer transaction's native transaction and never
 * commits, rolls back or disposes it: Complete and Rollback only set flags, and disposal without
 * either counts as a rollback. Validity checks run up the chain to the outer transaction, and
 * command binding is forwarded there, so commands run inside the shared native transaction.
 * Opening a further nested scope creates a sibling that points to the same outer transaction.
 */
using System;
using System.Data;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Implement
{
    // Transaction Scope ConnectionBehavior
    [BehaviorAPI("InnerNestedTransaction")]
    public class InnerNestedTransaction<TDbConnection, TDbTransaction>
        : DatabaseTransaction<TDbConnection, TDbTransaction>
      where TDbConnection : class, IDbConnection
      where TDbTransaction : class, IDbTransaction
    {
        protected ITransaction OuterTransaction { get; }

        protected internal InnerNestedTransaction(
            IConnectionBehavior<TDbConnection, TDbTransaction> connection, ITransaction transaction, TDbTransaction nativeTransaction)
            : base(connection, nativeTransaction)
        {
            // The outer transaction is checked before it is stored; a null one passes through the
            // null-conditional call and is rejected on the next line.
            transaction?.AssertConnection(); // paranoid
            this.OuterTransaction = transaction ?? throw new ArgumentNullException(nameof(transaction));
        }
        public override void AssertConnection()
        {
            base.AssertConnection();
            // A finished scope no longer accepts commands or nested scopes, because ConnectCommand
            // and OpenTransaction both reach this check.
            if (isComplete) throw new InvalidOperationException($"{this}: already complete");
            if (isRollback) throw new InvalidOperationException($"{this}: was rolled back");
            OuterTransaction.AssertConnection();
        }
        protected override ITransaction<TDbConnection> CreateAdapter(TDbTransaction transaction)
        {
            // Example: a scope S nested in T creates a scope whose OuterTransaction is T rather
            // than S, so finishing S later does not block the new scope.
            return new InnerNestedTransaction<TDbConnection,TDbTransaction>(this.OuterConnection, this.OuterTransaction, transaction);
        }
        public override void ConnectCommand(IDbCommand nativeCommand)
        {
            this.AssertConnection();
            this.OuterTransaction.ConnectCommand(nativeCommand);
        }

        // overload error reporting

        private volatile bool isComplete;
        public override void Complete()
        {
            this.AssertConnection();
            this.isComplete = true;
        }
        private volatile bool isRollback;
        public override void Rollback()
        {
            this.ThrowIfDisposed();
            // Example: Rollback after Complete throws, while calling Rollback twice, or Rollback
            // followed by Complete's check, only keeps the rolled-back flag.
            if (isComplete && !isRollback)
                throw new InvalidOperationException($"{this}.{nameof(Rollback)}: already complete");
            this.isRollback = true;
        }
        protected override void Dispose(bool disposing)
        {
            // An unfinished scope is marked rolled back on disposal, and base.Dispose(false) keeps
            // the shared native transaction undisposed for its owner.
            if (!isComplete && !isRollback)
                Rollback();
            // DO NOT FORWARD
            base.Dispose(false);
        }
    }
}
