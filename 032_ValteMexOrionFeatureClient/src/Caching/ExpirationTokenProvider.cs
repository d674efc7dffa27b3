/*
 * Hands out change tokens tied to one current CancellationTokenSource and expires them by swapping
 * that source. Expire takes the write lock, cancels the old source, installs a fresh one and then
 * disposes the old one. Every token issued before the call therefore reports a change, while
 * tokens issued afterwards belong to the new source. GetToken reads the source under the read
 * lock, so it never sees a swap half done.
 */
using Microsoft.Extensions.Primitives;
using ValteMex.Logging;
using System;
using System.Threading;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    public class ExpirationTokenProvider : IExpirationTokenProvider
    {
        private static readonly Log Log = new Log();

        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Read and replaced through the CancellationTokenSource property under _rwLock; only
        /// UnlockedCancel and Dispose touch it directly.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSourceUnlocked = new CancellationTokenSource();

        private CancellationTokenSource CancellationTokenSource
        {
            get
            {
                try
                {
                    _rwLock.EnterReadLock();
                    return _cancellationTokenSourceUnlocked;
                }
                finally
                {
                    _rwLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _rwLock.EnterWriteLock();
                    // Cancelling before the swap is what signals every token issued from the old
                    // source.
                    UnlockedCancel();

                    // Dispose preexisting token
                    CancellationTokenSource tokSource = _cancellationTokenSourceUnlocked;
                    _cancellationTokenSourceUnlocked = value;
                    // The new source is already installed, so a failed dispose is only logged and
                    // leaves the provider usable.
                    try
                    {
                        tokSource.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.Warn($"There was an error while disposing token source.", ex);
                    }
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                }
            }
        }

        public IChangeToken GetToken() => new CancellationChangeToken(CancellationTokenSource.Token);

        public void Expire() => CancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// This takes no lock of its own. An exception from Cancel, such as one raised by a
        /// registered callback, is logged and not rethrown, so Expire still goes on to install the
        /// new source.
        /// </summary>
        private void UnlockedCancel()
        {
            try
            {
                _cancellationTokenSourceUnlocked.Cancel();
            }
            catch (Exception ex)
            {
                Log.Error("Unable to expire the tokens.", ex);
            }
        }

        /// <summary>
        /// Cancels first so that outstanding tokens report a change, then releases the lock and the
        /// source.
        /// </summary>
        public void Dispose()
        {
            UnlockedCancel();
            _rwLock?.Dispose();
            _cancellationTokenSourceUnlocked?.Dispose();
        }
    }
}
