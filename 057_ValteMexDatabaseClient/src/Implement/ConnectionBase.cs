using System;
using System.Threading;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Implement
{
    /// <summary>
    /// Dispose pattern shared by connections and transactions: Dispose(true) runs once, and only
    /// after it has finished does ThrowIfDisposed start to throw, so Dispose(bool) overrides may
    /// still use the object. The finalizer calls Dispose(false).
    /// </summary>
    [BehaviorAPI("ConnectionBase")]
    public abstract class ConnectionBase : IDisposable, IThrowIfDisposed
    {
        private int _disposing;
        private volatile bool _disposed;

        ~ConnectionBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposing, 1) != 0)
                return;
            try
            {
                Dispose(true);
            }
            finally
            {
                _disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        void IThrowIfDisposed.ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(this.ToString());
        }
    }
}
