using System;

namespace ValteMex.Common
{
    /// <summary>
    /// Dispose pattern base: Disposed turns true after the first Dispose(bool) reaches this class.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Disposed = true;
        }

        ~DisposableBase()
        {
            Dispose(false);
        }
    }
}
