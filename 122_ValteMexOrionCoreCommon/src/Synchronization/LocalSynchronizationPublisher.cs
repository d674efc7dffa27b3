/*
 * Signals the named event for a type T. Notify sets it, keeps it set for an interval so that
 * waiting subscribers can see it, then resets it. The handle is opened or created lazily on first
 * use, and Initialize forces that creation early. Dispose releases the handle, and after that both
 * Notify and Initialize throw InvalidOperationException.
 */
using System;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    public class LocalSynchronizationPublisher<T>
        : LocalSynchronizationBase
        , ILocalSynchronizationPublisher<T>
        , IDisposable
    {
        private readonly Lazy<EventWaitHandle> _eventWaitHandle;
        private bool _disposedValue = false;

        /// <summary>
        /// Time the event stays signalled per Notify; the calling thread blocks for this long.
        /// </summary>
        protected TimeSpan _eventSetInterval;

        public LocalSynchronizationPublisher()
            : this(DefaultPublisherEventSetInterval)
        { }

        internal LocalSynchronizationPublisher(TimeSpan eventSetInterval)
            : base(typeof(T))
        {
            // Deferred so the constructor never touches the kernel event; the first Notify or
            // Initialize opens or creates it.
            _eventWaitHandle = new Lazy<EventWaitHandle>(() => OpenOrCreate(EventName));
            _eventSetInterval = eventSetInterval;
        }

        public void Notify()
        {
            ThrowExceptionIfDisposed();

            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Notify consumers of synchronizaton event '{EventName}'.");
            }
            try
            {
                _eventWaitHandle.Value.Set();
                // Maintain event signalled state for _eventSetInterval to allow consumers pick the notfication
                Thread.Sleep(_eventSetInterval);
            }
            finally
            {
                // Reset runs even if the sleep throws, so a failed notify does not leave the event
                // signalled for later subscriber waits.
                _eventWaitHandle.Value.Reset();
            }
        }

        // Public API should have initialize method to errors on proxy configuration or services startup
        // in case of unexpected exceptions, opposed to results produced by first method/property access.
        public void Initialize()
        {
            ThrowExceptionIfDisposed();

            if (_eventWaitHandle.Value == null)
            {
                throw new InvalidOperationException($"Synchronization event '{EventName}' failed to initialize.");
            }

            Log.Info($"Initialize synchronizaton event '{EventName}'.");
        }

        private void ThrowExceptionIfDisposed()
        {
            if (_disposedValue)
            {
                throw new InvalidOperationException($"Synchronization event '{EventName}' has been already disposed.");
            }
        }

        private void Dispose(bool disposing)
        {
            if (_disposedValue)
            {
                return;
            }

            // Only a handle that was actually created is released; reading Value here would
            // otherwise create one just to dispose it.
            if (_eventWaitHandle.IsValueCreated)
            {
                _eventWaitHandle.Value.Dispose();
            }

            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
