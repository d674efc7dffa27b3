using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ValteMex.Orion.Feature.Client.Licensing
{
	/// <summary>
	/// Notifies subscribers about license lease changes.
	/// </summary>
	internal class LicenseLeaseChangeWatcher : ILicenseLeaseChangeWatcher
	{
		/// <summary>
		/// Default shared instance of the class. This instance has to be lazily initialized on first use.
		/// </summary>
		public static LicenseLeaseChangeWatcher Default => _defaultInstance.Value;

		/// <inheritdoc cref="LicenseLeaseChangeWatcher"/>
		public LicenseLeaseChangeWatcher(ILicenseLeaseChangeSubscribersProvider leaseChangeSubscriberProvider)
		{
			_leaseChangeSubscriberProvider = leaseChangeSubscriberProvider ?? throw new ArgumentNullException(nameof(leaseChangeSubscriberProvider));
		}

		/// <summary>
		/// Subscribes to license lease changes.
		/// </summary>
		/// <param name="callback">A callback that will be executed when license lease changes.</param>
		/// <returns>A subscription that has to be disposed to stop watching for license lease changes.</returns>
		public IDisposable Subscribe(Action callback)
		{
			// The subscriber sequence is enumerated once, inside the SubscriptionId constructor.
			// So every inner subscription exists before Subscribe returns, and one disposal
			// releases them all.
			return new SubscriptionId(_leaseChangeSubscriberProvider
				.GetSubscribers()
				.Select(x => x.Subscribe(callback)));
		}

		#region Private Methods

		private static LicenseLeaseChangeWatcher CreateDefaultInstance()
		{
			return new LicenseLeaseChangeWatcher(LicenseLeaseChangeSubscribersProvider.Default);
		}

		#endregion

		#region Private Classes

		/// <summary>
		/// Owns the inner subscriptions and disposes them in order. An empty subscriber list gives
		/// a no-op disposal.
		/// </summary>
		private class SubscriptionId : IDisposable
		{
			private readonly List<IDisposable> _innerSubscriptions;

			public SubscriptionId(IEnumerable<IDisposable> subscriptions)
			{
				// Copies the sequence at once so the lazy Select runs here, a single time.
				_innerSubscriptions = new List<IDisposable>(subscriptions);
			}

			public void Dispose()
			{
				_innerSubscriptions.ForEach(x => x.Dispose());
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Shares the subscribers provider's Default instance, so the static graph shares a single
		/// subscriber list.
		/// </summary>
		private static Lazy<LicenseLeaseChangeWatcher> _defaultInstance =
			new Lazy<LicenseLeaseChangeWatcher>(CreateDefaultInstance, LazyThreadSafetyMode.PublicationOnly);

		private readonly ILicenseLeaseChangeSubscribersProvider _leaseChangeSubscriberProvider;

		#endregion
	}
}
