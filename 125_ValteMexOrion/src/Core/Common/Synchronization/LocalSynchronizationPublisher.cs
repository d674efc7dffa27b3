using System;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Synchronization
{
	/// <summary>
	/// Signals every subscriber of type T on this machine by pulsing the named event. The handle is
	/// opened lazily on first use.
	/// </summary>
	public class LocalSynchronizationPublisher<T> : LocalSynchronizationBase, ILocalSynchronizationPublisher<T>, IDisposable
	{
		private readonly Lazy<EventWaitHandle> _eventWaitHandle;
		protected TimeSpan _eventSetInterval;
		private bool _disposedValue;

		public LocalSynchronizationPublisher()
			: this(DefaultPublisherEventSetInterval)
		{ }

		internal LocalSynchronizationPublisher(TimeSpan eventSetInterval)
			: base(typeof(T))
		{
			// Lazy defers opening the kernel event until Notify or Initialize, so constructing a
			// publisher never touches the OS.
			_eventWaitHandle = new Lazy<EventWaitHandle>(() => OpenOrCreate(EventName));
			_eventSetInterval = eventSetInterval;
		}

		/// <inheritdoc />
		public void Notify()
		{
			ThrowExceptionIfDisposed();

			if (Log.IsDebugEnabled)
			{
				Log.Debug("Notify consumers of synchronizaton event '" + EventName + "'.");
			}

			try
			{
				_eventWaitHandle.Value.Set();

				// There is not correctly working mechanism for signaling wait handle (fully / partially when auto-reset mode is used)
				// to all waiting threads in all AppDomains. This method is repeatedly called thus, we force
				// to sleep given interval to minimize host overloading. It should not be called more frequently than necessary.
				Thread.Sleep(_eventSetInterval);
			}
			finally
			{
				// After one Set() call we can signal wait handle to whole event processing in this machine
				_eventWaitHandle.Value.Reset();
			}
		}

		/// <inheritdoc />
		public void Initialize()
		{
			ThrowExceptionIfDisposed();

			// Forces the lazy open, so a failure to create the event surfaces here rather than on
			// the first Notify.
			if (_eventWaitHandle.Value == null)
			{
				throw new InvalidOperationException("Synchronization event '" + EventName + "' failed to initialize.");
			}

			Log.Info("Initialize synchronizaton event '" + EventName + "'.");
		}

		private void ThrowExceptionIfDisposed()
		{
			if (_disposedValue)
			{
				throw new InvalidOperationException("Synchronization event '" + EventName + "' has been already disposed.");
			}
		}

		/// <summary>
		/// Disposes the handle only if it was ever opened; a second call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (_disposedValue)
			{
				return;
			}

			if (_eventWaitHandle.IsValueCreated)
			{
				_eventWaitHandle.Value.Dispose();
			}

			_disposedValue = true;
		}

		/// <inheritdoc />
		public void Dispose() => Dispose(disposing: true);
	}
}
