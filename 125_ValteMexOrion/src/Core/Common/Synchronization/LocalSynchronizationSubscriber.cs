/*
 * Runs a callback when the machine-wide named event that the publisher sets is signalled.
 * Subscribe builds a Subscription, which opens the event with Synchronize rights (creating it
 * through the base class if it does not exist) and registers a one-shot thread-pool wait on it.
 * Each signal is pushed into a subject throttled by the debounce interval, and the throttled item
 * runs the callback and then re-arms the wait. Disposing the subscription unregisters the wait and
 * closes the handle.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.AccessControl;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Synchronization
{
	public class LocalSynchronizationSubscriber<T> : LocalSynchronizationBase, ILocalSynchronizationSubscriber<T>
	{
		/// <summary>
		/// Quiet period for Throttle, 500 ms by default: any burst of signals closer together than
		/// this gives one callback, fired one interval after the last signal.
		/// </summary>
		private readonly TimeSpan _debounceInterval;

		public LocalSynchronizationSubscriber()
			: this(DefaultSubscriberDebounceInterval)
		{ }

		internal LocalSynchronizationSubscriber(TimeSpan debounceInterval)
			: base(typeof(T))
		{
			_debounceInterval = debounceInterval;
		}

		/// <summary>
		/// Errors while opening the event are logged inside the subscription, not thrown, so the
		/// returned object can exist without ever firing; callers dispose it to stop notifications.
		/// </summary>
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
			/// Turns each wait-handle signal into an Rx item so that Throttle can merge repeated
			/// signals.
			/// </summary>
			private readonly Subject<Unit> _callbackSubject;
			private readonly TimeSpan _debounceInterval;
			private EventWaitHandle _waitHandle;
			/// <summary>
			/// Replaced every time the wait is re-armed, because each registration fires at most
			/// once.
			/// </summary>
			private RegisteredWaitHandle _registeredWaitHandle;
			private bool _disposedValue;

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

				// Throttle emits only after the interval passes with no new signal, so
				// OnNotification runs once per burst rather than once per signal.
				_callbackSubject
					.Throttle(_debounceInterval)
					.Subscribe(_ => OnNotification());
			}

			private void TryOpenOrCreateForSync()
			{
				try
				{
					// Synchronize rights are enough to wait on the event; no further rights are
					// requested.
					if (!EventWaitHandle.TryOpenExisting(_eventName, EventWaitHandleRights.Synchronize, out _waitHandle))
					{
						if (Log.IsDebugEnabled)
						{
							Log.Debug("Could not open existing '" + _eventName + "' wait handle. Create it and retry ...");
						}

						// If the event is missing, OpenOrCreate creates it with the base class's
						// access rule. The using keeps that handle open only until it has been
						// reopened with Synchronize rights, and the reopened handle keeps the
						// event alive.
						using (OpenOrCreate(_eventName))
						{
							_waitHandle = EventWaitHandle.OpenExisting(_eventName, EventWaitHandleRights.Synchronize);
						}
					}

					RegisterWaitHandle();

					if (Log.IsDebugEnabled)
					{
						Log.Debug("Openned synchronization event '" + _eventName + "'");
					}
				}
				catch (Exception ex)
				{
					Log.Fatal("Failed to open synchronization event '" + _eventName + "' due to the exception.", ex);
				}
			}

			private void RegisterWaitHandle()
			{
				if (_disposedValue)
				{
					return;
				}

				// Removing the earlier registration first keeps at most one pending wait per
				// subscription.
				_registeredWaitHandle?.Unregister(waitObject: null);
				// The event is manual reset and the publisher keeps it set for a while, so
				// re-arming at once would fire again and again. Re-arming therefore happens only
				// in OnNotification, after the throttle.
				_registeredWaitHandle = ThreadPool.RegisterWaitForSingleObject(
					_waitHandle,
					WaitCallback,
					this,
					Timeout.Infinite,
					executeOnlyOnce: true);
			}

			private void WaitCallback(object state, bool timedOut)
			{
				// Signals that arrive after disposal are dropped.
				if (_disposedValue || timedOut)
				{
					return;
				}

				try
				{
					// After disposal, OnNext throws ObjectDisposedException, which is ignored
					// below.
					_callbackSubject.OnNext(Unit.Default);
				}
				catch (ObjectDisposedException)
				{
					// The subscription was disposed while the wait callback was running.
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

					// A failing callback is only logged; the wait is still re-armed below, so
					// later signals are still delivered.
					_callback();
				}
				catch (Exception ex)
				{
					// Just log it and continue. It isn't critical error.
					Log.Error("Failed to process callback for synchronization event '" + _eventName + "' due to the exception.", ex);
				}

				// Re-register subscriber to be notified about future changes
				RegisterWaitHandle();
			}

			private void Dispose(bool disposing)
			{
				if (_disposedValue)
				{
					return;
				}

				// The subject is disposed first so that a WaitCallback already running hits
				// ObjectDisposedException; the wait is then unregistered before its handle is
				// closed.
				_callbackSubject.Dispose();
				_registeredWaitHandle?.Unregister(waitObject: null);
				_waitHandle?.Close();
				_registeredWaitHandle = null;
				_waitHandle = null;
				_disposedValue = true;
			}

			public void Dispose() => Dispose(disposing: true);
		}
	}
}
