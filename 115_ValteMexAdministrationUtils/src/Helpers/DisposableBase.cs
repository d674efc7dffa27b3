/*
 * Implements the dispose pattern. Dispose() runs the subclass's Dispose(true) and suppresses
 * finalization. If an instance is never disposed, the finalizer logs an error and then runs
 * Dispose(false).
 */
using ValteMex.Logging;

namespace ValteMex.Administration.Utils.Helpers
{
    public abstract class DisposableBase : global::System.IDisposable
    {
        protected abstract void Dispose(bool disposing);

        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }

        ~DisposableBase()
        {
            log.Error("Object not disposed.");
            Dispose(false);
        }

        private static Log log = new Log();
    }
}
