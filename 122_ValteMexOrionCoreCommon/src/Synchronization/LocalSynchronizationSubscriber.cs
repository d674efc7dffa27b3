/*
 * Receives notifications from the named event for a type T. Each Subscribe opens the event with
 * synchronize rights, registers a one-shot thread-pool wait on it, and feeds each signal into an
 * Rx subject throttled by the debounce interval. When the throttle emits, the callback runs and
 * the wait is registered again, so signals that come closer together than the interval collapse
 * into one callback. Disposing the returned subscription stops further callbacks and closes the
 * handle.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.AccessControl;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    public class LocalSynchronizationSubscriber<T>
        : LocalSynchronizationBase
        , ILocalSynchronizationSubscriber<T>
    {
        private readonly TimeSpan _debounceInterval;

        public LocalSynchronizationSubscriber()
            : this(DefaultSubscriberDebounceInterval)
        { }

        internal LocalSynchronizationSubscriber(TimeSpan debounceInterval)
            : base(typeof(T))
        {
            _debounceInterval = debounceInterval;
        }

        public IDisposable Subscribe(Action callback)
        {
            var subscription = new Subscription(EventName, callback, _debounceInterval);
            subscription.Subscribe();

            return subscription;
        }

        private class Subscription : IDisposable
        {
            private readonly string _eventName;
            private readonly Action _callback;
            /// <summary>
            /// Signals from the wait thread enter here; Throttle passes one on only after the
            /// debounce interval passes with no newer signal.
            /// </summary>
            private readonly Subject<Unit> _callbackSubject;
            private readonly TimeSpan _debounceInterval;
            private EventWaitHandle _waitHandle;
            private RegisteredWaitHandle _registeredWaitHandle;
            private bool _disposedValue = false;

            public Subscription(string eventName, Action callback, TimeSpan debounceInterval)
            {
                _eventName = eventName;
                _callback = callback;
                _callbackSubject = new Subject<Unit>();
                _debounceInterval = debounceInterval;
            }

            public void Subscribe()
            {
                TryOpenOrCreateForSync();

                _callbackSubject
                    .Throttle(_debounceInterval)
                    .Subscribe(_ => OnNotification());
            }

            // Subscription must be performed after the publisher's registration
            // to prevent race contition which can cause invalid execution of subscription callback.
            // Therefore we cannot wait for EventWaitHandle.TryOpenExisting(name....)
            // to return true because it can potentially block 'subscribe' operation.
            // Instead of that we try to open wait handle and in case of failure we just try to recreate it
            // This operation always will return existing instance of wait handle
            // because it is created with global scope during the publisher's registration
            private void TryOpenOrCreateForSync()
            {
                try
                {
                    // Synchronize rights are enough to wait on the event, and no other rights are
                    // requested.
                    if (!EventWaitHandle.TryOpenExisting(_eventName, EventWaitHandleRights.Synchronize, out _waitHandle))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug($"Could not open existing '{_eventName}' wait handle. Create it and retry ...");
                        }
                        // If the event does not exist yet, it is created with the shared access
                        // rule and reopened with synchronize rights, and the creating handle is
                        // then released; the kept handle holds the event alive.
                        using (OpenOrCreate(_eventName))
                        {
                            _waitHandle = EventWaitHandle.OpenExisting(_eventName, EventWaitHandleRights.Synchronize);
                        }
                    }

                    RegisterWaitHandle();

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"Openned synchronization event '{_eventName}'");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and not rethrown, so Subscribe still returns a
                    // subscription even when no wait was registered.
                    Log.Fatal($"Failed to open synchronization event '{_eventName}' due to the exception.", ex);
                }
            }

            private void RegisterWaitHandle()
            {
                if (_disposedValue)
                {
                    return;
                }

                _registeredWaitHandle?.Unregister(null);
                // Registered with no timeout and for a single signal only. OnNotification
                // registers again after each callback, and if the manual-reset event is still set
                // at that moment, the new wait fires at once.
                _registeredWaitHandle = ThreadPool.RegisterWaitForSingleObject(_waitHandle, WaitCallback, this, Timeout.Infinite, true);
            }

            // Exclude disposed callbacks as they can be invoked from cleanup thread during disposal
            private void WaitCallback(object state, bool timedOut)
            {
                // A timeout cannot occur with an infinite wait; the check also drops a signal that
                // arrives after disposal.
                if (_disposedValue | timedOut)
                {
                    return;
                }

                try
                {
                    // With the defaults, a publisher Set at 0 ms arrives here once and the
                    // throttle emits at about 500 ms. The publisher has reset the event at 400 ms,
                    // so the re-registration does not fire again for the same notification.
                    _callbackSubject.OnNext(Unit.Default);
                }
                catch (ObjectDisposedException)
                {
                    // Subscription was disposed while this callback was in flight.
                }
            }

            private void OnNotification()
            {
                try
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"Recieved synchronization event '{_eventName}' Handle:{_waitHandle.Handle} AppDomain.Id:{AppDomain.CurrentDomain.Id}");
                    }
                    // Callback exceptions are logged and do not stop the re-registration below.
                    _callback.Invoke();
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to process callback for synchronization event '{_eventName}' due to the exception.", ex);
                }

                // Re-arming here, after the callback, is what lets later notifications through; it
                // is skipped once the subscription is disposed.
                RegisterWaitHandle();
            }

            private void Dispose(bool disposing)
            {
                if (_disposedValue)
                {
                    return;
                }

                // The subject is disposed first, so a wait callback still in flight gets
                // ObjectDisposedException from OnNext, which it catches.
                _callbackSubject.Dispose();
                _registeredWaitHandle?.Unregister(null);
                _waitHandle?.Close();
                _registeredWaitHandle = null;
                _waitHandle = null;
                // Setting the flag makes repeated Dispose calls return early and stops
                // RegisterWaitHandle from re-arming.
                _disposedValue = true;
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }
    }
}
