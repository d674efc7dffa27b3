using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.Feature.Client.Licensing;

namespace ValteMex.Orion.Feature.Client.Notifier
{
	/// <summary>
	/// Default implementation of <see cref="IFeaturesChangedNotifier"/>.
	/// </summary>
	internal class FeaturesChangedNotifier : IFeaturesChangedNotifier, IDisposable
	{
		/// <summary>
		/// Default shared instance of the class. This instance has to be lazily initialized on first use.
		/// </summary>
		public static FeaturesChangedNotifier Default => _defaultInstance.Value;

		/// <summary>
		/// Event triggered when feature set should change.
		/// </summary>
		public event AsyncEventHandler<FeaturesChangedEventArgs> FeaturesChanged;

		public FeaturesChangedNotifier(ILicenseLeaseChangeWatcher licenseLeaseChangeWatcher)
		{
			if (licenseLeaseChangeWatcher == null)
			{
				throw new ArgumentNullException(nameof(licenseLeaseChangeWatcher));
			}

			// The returned task is discarded, so the lease callback does not wait for handlers,
			// and their faults do not reach it.
			_licenseLeaseChangeSubscription = licenseLeaseChangeWatcher.Subscribe(() => { OnFeaturesChangedAsync(); });
		}

		#region Internal Methods
		/// <summary>
		/// Notifies about change in (filtered) result set of a <see cref="IFeatureClient"/>.
		/// The client needs to read feature list again.
		/// </summary>
		internal Task OnFeaturesChangedAsync()
		{
			// Each lease change waits 50 ms before firing, and the handlers run on a continuation
			// thread.
			return Task.Delay(_waitBeforeTriggeringEvent)
				.ContinueWith(_ =>
			{
				if (Log.IsVerboseEnabled)
				{
					Log.Verbose($"Triggering {nameof(FeaturesChanged)} event");
				}

				// Copied to a local so subscribers that change during the call do not affect this
				// invocation. With no subscribers it finishes with an empty WhenAll.
				var handler = FeaturesChanged;
				// Every handler is started, and the task completes when all handler tasks do.
				// Faults from any handler surface in this task.
				return Task.WhenAll(handler?.GetInvocationList().Cast<AsyncEventHandler<FeaturesChangedEventArgs>>().Select(x => x(this, FeaturesChangedEventArgs.Empty)) ?? Enumerable.Empty<Task>());
			}).Unwrap();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Ends the lease subscription, and no further events fire after that.
		/// </summary>
		public void Dispose()
		{
			_licenseLeaseChangeSubscription.Dispose();
		}
		#endregion

		#region Private Members

		private static readonly Log Log = new Log();
		private static readonly Lazy<FeaturesChangedNotifier> _defaultInstance =
			new Lazy<FeaturesChangedNotifier>(() => new FeaturesChangedNotifier(LicenseLeaseChangeWatcher.Default), LazyThreadSafetyMode.PublicationOnly);


		internal readonly TimeSpan _waitBeforeTriggeringEvent = TimeSpan.FromMilliseconds(50);

		private readonly IDisposable _licenseLeaseChangeSubscription;

		#endregion
	}
}
