/*
 * Wraps an IChannelProxy so that, after a communication or timeout failure, calls fail fast with
 * CircuitBreakerException instead of reaching the remote service. In Closed, calls go through; a
 * transient error moves the breaker to Open and captures the error. Calls rejected while not
 * Closed may start a background health check (HalfOpen), limited by a 5-second interval, which
 * returns to Closed on success or to Open on failure. Every read and write of the breaker state
 * happens under _syncLock.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Logging;
using System.Threading.Tasks;

namespace ValteMex.Orion.Licensing.Client
{
	internal class CircuitBreaker<TService> : IChannelProxy<TService>
	{
		public enum BreakerState
		{
			None,
			Closed,
			/// <summary>
			/// Open and HalfOpen both reject calls; HalfOpen also means a health check is running.
			/// </summary>
			Open,
			HalfOpen
		}

		private readonly Log _log = new Log();
		private const string ErrorContactingLicensing = "The License Store is inaccessible. Restore connectivity to Main Poller.";
		private readonly IChannelProxy<TService> _inner;
		private readonly Action<TService> _healthCheckAction;
		private readonly object _syncLock = new object();
		/// <summary>
		/// Minimum gap between the last error and a health check started by a rejected call.
		/// </summary>
		private readonly TimeSpan _healthCheckInterval = TimeSpan.FromSeconds(5);
		private BreakerState _state;
		/// <summary>
		/// The first transient error, rethrown wrapped in CircuitBreakerException for each rejected
		/// call until a health check succeeds.
		/// </summary>
		private ExceptionDispatchInfo _originalError;
		/// <summary>
		/// DateTime.MinValue in UTC means no error is recorded, so the interval check never blocks
		/// a health check.
		/// </summary>
		private DateTime _lastErrorOnUtc;

		public CircuitBreaker(IChannelProxy<TService> inner, Action<TService> healthCheckAction)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}

			if (healthCheckAction == null)
			{
				throw new ArgumentNullException("healthCheckAction");
			}

			_inner = inner;
			_healthCheckAction = healthCheckAction;
			_state = BreakerState.Closed;
			_lastErrorOnUtc = DateTime.MinValue.ToUniversalTime();
		}

		public void Dispose()
		{
			_inner.Dispose();
		}

		/// <summary>
		/// The behavior argument is ignored; the inner call always gets the default behavior.
		/// </summary>
		public void Invoke(Action<TService> originallCall, ChannelProxyBehavior _)
		{
			if (originallCall == null)
			{
				throw new ArgumentNullException("originallCall");
			}

			Invoke(originallCall);
		}

		public void Invoke(Action<TService> originallCall)
		{
			if (originallCall == null)
			{
				throw new ArgumentNullException("originallCall");
			}

			var callName = "Invoke";

			using (_log.Block(callName))
			{
				DoInvoke(() =>
				{
					_inner.Invoke(originallCall, default(ChannelProxyBehavior));

					// Returning a dummy 0 lets the void call share the generic DoInvoke.
					return 0;
				});
			}
		}

		public TResult Invoke<TResult>(Func<TService, TResult> originallCall, ChannelProxyBehavior _)
		{
			if (originallCall == null)
			{
				throw new ArgumentNullException("originallCall");
			}

			return Invoke(originallCall);
		}

		public TResult Invoke<TResult>(Func<TService, TResult> originallCall)
		{
			if (originallCall == null)
			{
				throw new ArgumentNullException("originallCall");
			}

			var callName = "Invoke<" + typeof(TResult).Name + ">";

			using (_log.Block(callName))
			{
				return DoInvoke(() => _inner.Invoke(originallCall, default(ChannelProxyBehavior)));
			}
		}

		public IChannelProxyFactory<TService> Factory
		{
			get { return _inner.Factory; }
		}

		private TResult DoInvoke<TResult>(Func<TResult> originallCall)
		{
			lock (_syncLock)
			{
				// RethrowOriginalError always throws, so in Open or HalfOpen the call never
				// reaches the inner proxy.
				if (_state != BreakerState.Closed)
				{
					_log.Debug("In Open state, NOT letting the original call through.");
					CheckHealthAsync(false);
					RethrowOriginalError();
				}
			}

			// The remote call runs outside the lock, so a slow call does not block other callers,
			// and several calls may fail after the breaker has already opened.
			try
			{
				_log.Debug("In Closed state, letting original call through.");
				return originallCall();
			}
			catch (Exception ex) when (IsTransientError(ex))
			{
				lock (_syncLock)
				{
					// Only transient errors open the breaker; any other exception passes through
					// unchanged.
					OnTransientError(ex);

					// only hit at breaker opening, otherwise we rethrow original exception by invoking RethrowOriginalError()
					throw new CircuitBreakerException(ErrorContactingLicensing, ex);
				}
			}
		}

		private void RethrowOriginalError()
		{
			if (_originalError == null)
			{
				_log.Warn("Original error information is not available, raising generic error.");
				throw new CircuitBreakerException(ErrorContactingLicensing);
			}

			try
			{
				_originalError.Throw();
			}
			catch (Exception ex)
			{
				throw new CircuitBreakerException(ErrorContactingLicensing, ex);
			}
		}

		/// <summary>
		/// In WCF, FaultException derives from CommunicationException, so it is tested first: a
		/// fault is a reply from the service, not a loss of connection.
		/// </summary>
		private static bool IsTransientError(Exception ex)
		{
			if (ex is FaultException)
			{
				return false;
			}

			return ex is CommunicationException || ex is TimeoutException;
		}

		private void OnTransientError(Exception ex)
		{
			_log.Debug("Got error on remote call.", ex);

			// A later failure from a call that was already in flight leaves the first error and
			// its time unchanged.
			if (_state == BreakerState.Closed)
			{
				_state = BreakerState.Open;
				_lastErrorOnUtc = DateTime.UtcNow;
				_originalError = ExceptionDispatchInfo.Capture(ex);
				_log.Info("Transitioning into Open state due to a failed remote call. Subsequent remote calls will NOT go through.");
			}

			// Passing true skips the interval test, so a check starts right after the breaker
			// opens.
			CheckHealthAsync(true);
		}

		private void CheckHealthAsync(bool transitionedFromClosed)
		{
			var initialInfo = $"Transitioned from Closed state: {transitionedFromClosed}, " +
				$"Last error on: {_lastErrorOnUtc.ToLocalTime().ToString("O")}, " +
				$"Health check interval: {_healthCheckInterval}.";

			_log.Debug(initialInfo);

			// Example: error at 10:00:00 and rejected call at 10:00:03 gives 3 s, which is under 5
			// s, so no check; at 10:00:06 a check starts. A clock set behind the last error also
			// allows a check.
			if (!transitionedFromClosed && DateTime.UtcNow > _lastErrorOnUtc && DateTime.UtcNow - _lastErrorOnUtc < _healthCheckInterval)
			{
				_log.Debug("Not doing a health check, insufficient time passed since last health check.");
				return;
			}

			// Only Open starts a check: HalfOpen means one is already running, and Closed has
			// nothing to recover.
			if (_state != BreakerState.Open)
			{
				_log.Debug("Not doing a health check, not in Open state. A health check might already be in progress.");
				return;
			}

			_state = BreakerState.HalfOpen;
			_log.DebugFormat("Entered Half-Open state, starting asynchronous health check with retries.");

			// LongRunning gives the possibly blocking probe its own thread. The continuation runs
			// only if the task faults or is cancelled, and it returns the breaker to Open so it
			// does not stay HalfOpen.
			Task
				.Factory
				.StartNew(DoHealthCheck, TaskCreationOptions.LongRunning)
				.ContinueWith(NotStartedHealthCheck, TaskContinuationOptions.NotOnRanToCompletion);
		}

		private void NotStartedHealthCheck(Task antecedenTask)
		{
			lock(_syncLock)
			{
				_log.Warn("Couldn't start the health check, switching back to Open state.");

				if (_state == BreakerState.HalfOpen)
				{
					_state = BreakerState.Open;
				}
			}
		}

		private void DoHealthCheck()
		{
			using (_log.Block("DoHealthCheck"))
			{
				try
				{
					_inner.Invoke(service => _healthCheckAction(service), ChannelProxyBehavior.SkipReconnecting);

					lock (_syncLock)
					{
						OnSuccessfullHealthCheck();
					}
				}
				catch (Exception ex) when (IsTransientError(ex))
				{
					lock (_syncLock)
					{
						OnFailedHealthCheck(ex);
					}
				}
				catch (Exception ex)
				{
					lock (_syncLock)
					{
						// A non-transient error means the service answered, so it counts as
						// healthy.
						_log.Debug("Got non-transient error on a health check call, assuming remote service is healthy.", ex);
						OnSuccessfullHealthCheck();
					}
				}
			}
		}

		private void OnFailedHealthCheck(Exception ex)
		{
			if (_state == BreakerState.HalfOpen)
			{
				_state = BreakerState.Open;
				// Refreshing the time makes the next check wait 5 s from this failure.
				_lastErrorOnUtc = DateTime.UtcNow;
				_log.Debug("Health check failed on " + _lastErrorOnUtc.ToLocalTime().ToString("O") + ". Switching back to Open state.", ex);
			}
		}

		private void OnSuccessfullHealthCheck()
		{
			if (_state == BreakerState.HalfOpen)
			{
				_state = BreakerState.Closed;
				_lastErrorOnUtc = DateTime.MinValue.ToUniversalTime();
				_originalError = null;
				_log.Info("Health check succeeded, switching to Closed state. The next remote call will go through.");
			}
		}
	}
}
