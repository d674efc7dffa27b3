/*
 * Placeholder transaction for one that is gone: Commit, Rollback, Connection and IsolationLevel
 * all throw the exception built by the inherited Disposed(), so work cannot be committed or rolled
 * back through a stale reference.
 */
using System.Data;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, BehaviorAPI("DisposedTransaction")]
    internal sealed class DisposedTransaction : DisposedAny, IDbTransaction
    {
        /// <summary>
        /// Stateless, so one shared instance is enough.
        /// </summary>
        public static readonly IDbTransaction Instance = new DisposedTransaction();

        public void Commit()
        {
            throw Disposed();
        }

        public IDbConnection Connection => throw Disposed();

        public IsolationLevel IsolationLevel => throw Disposed();

        public void Rollback()
        {
            throw Disposed();
        }

        public override string ToString()
        {
            return "(Disposed IDbTransaction)";
        }
    }
}
