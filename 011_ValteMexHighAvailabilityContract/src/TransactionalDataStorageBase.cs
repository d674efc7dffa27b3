/*
 * Storage handed out for transactional work; implementations provide CompleteTransaction and
 * release resources by overriding Dispose(bool).
 */
using System;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class TransactionalDataStorageBase : DataStorageBase, IDisposable
    {
        abstract public void CompleteTransaction();

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
