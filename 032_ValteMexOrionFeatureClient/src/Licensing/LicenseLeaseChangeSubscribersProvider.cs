/*
 * Supplies the list of license lease change sources a watcher subscribes to: local changes always,
 * remote changes only when the package type provider reports a type other than None. The list is
 * built once, on the first GetSubscribers call, by wrapping each synchronization subscriber in an
 * adapter to ILicenseLeaseChangeSubscriber. Default builds an instance from freshly constructed
 * dependencies for use without a container.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Synchronization;
using ValteMex.Orion.Feature.Client.Orion;
using ValteMex.Orion.Licensing.Lease;

namespace ValteMex.Orion.Feature.Client.Licensing
{
	/// <summary>
	/// Provides list of subscribers that are <see cref="ILicenseLeaseChangeSubscriber"/> depending on configuration.
	/// </summary>
	internal class LicenseLeaseChangeSubscribersProvider : ILicenseLeaseChangeSubscribersProvider
	{
		/// <inheritdoc cref="LicenseLeaseChangeSubscribersProvider"/>.
		public LicenseLeaseChangeSubscribersProvider(
			IOrionPackageTypeProvider orionPackageTypeProvider,
			ILocalSynchronizationSubscriber<LocalChange> localChangeSubscriber,
			ILocalSynchronizationSubscriber<RemoteChange> remoteChangeSubscriber)
		{
			// Each dependency is required; null throws at construction.
			_orionPackageTypeProvider = orionPackageTypeProvider ?? throw new ArgumentNullException(nameof(orionPackageTypeProvider));
			_localChangeSubscriber = localChangeSubscriber ?? throw new ArgumentNullException(nameof(localChangeSubscriber));
			_remoteChangeSubscriber = remoteChangeSubscriber ?? throw new ArgumentNullException(nameof(remoteChangeSubscriber));
			// Copying the iterator into a List runs GetSubscribersInternal once, so the package
			// type is read once and every caller gets the same wrapper instances; PublicationOnly
			// may build several lists under a race but publishes only one.
			_allSubscribers = new Lazy<List<ILicenseLeaseChangeSubscriber>>(() => new List<ILicenseLeaseChangeSubscriber>(GetSubscribersInternal()),
				LazyThreadSafetyMode.PublicationOnly);
		}

		/// <summary>
		/// List of subscribers that listen for license lease changes.
		/// </summary>
		public IEnumerable<ILicenseLeaseChangeSubscriber> GetSubscribers() => _allSubscribers.Value;

		/// <summary>
		/// Default shared instance of the class. This instance has to be lazily initialized on first use.
		/// </summary>
		public static LicenseLeaseChangeSubscribersProvider Default => _defaultInstance.Value;

		#region Private Methods

		/// <summary>
		/// Creates its own package type provider and subscribers, separate from any
		/// container-registered instances.
		/// </summary>
		private static LicenseLeaseChangeSubscribersProvider CreateDefaultInstance()
		{
			return new LicenseLeaseChangeSubscribersProvider(new OrionPackageTypeProvider(),
				new LocalSynchronizationSubscriber<LocalChange>(),
				new LocalSynchronizationSubscriber<RemoteChange>());
		}

		/// <summary>
		/// For example, with package type None the result holds one wrapper, for local changes;
		/// with any other type it holds two, local first.
		/// </summary>
		private IEnumerable<ILicenseLeaseChangeSubscriber> GetSubscribersInternal()
		{
			yield return new LocalSynchronizationSubscriberWrapper<LocalChange>(_localChangeSubscriber);

			if (_orionPackageTypeProvider.GetOrionPackageType() != PackageType.None)
			{
				yield return new LocalSynchronizationSubscriberWrapper<RemoteChange>(_remoteChangeSubscriber);
			}
		}

		#endregion

		#region Private Classes

		/// <summary>
		/// Adapts ILocalSynchronizationSubscriber&lt;T&gt; to ILicenseLeaseChangeSubscriber by
		/// forwarding EventName and Subscribe unchanged.
		/// </summary>
		private class LocalSynchronizationSubscriberWrapper<T> : ILicenseLeaseChangeSubscriber
		{
			private readonly ILocalSynchronizationSubscriber<T> _innerSubscriber;

			public LocalSynchronizationSubscriberWrapper(ILocalSynchronizationSubscriber<T> subscriber)
			{
				_innerSubscriber = subscriber ?? throw new ArgumentNullException(nameof(subscriber));
			}

			public string EventName => _innerSubscriber.EventName;

			/// <summary>
			/// The caller owns the returned subscription and ends it by disposing it.
			/// </summary>
			public IDisposable Subscribe(Action callback)
				=> _innerSubscriber.Subscribe(callback);
		}

		#endregion

		#region Private Members

		private static readonly Lazy<LicenseLeaseChangeSubscribersProvider> _defaultInstance =
			new Lazy<LicenseLeaseChangeSubscribersProvider>(CreateDefaultInstance, LazyThreadSafetyMode.PublicationOnly);

		private readonly IOrionPackageTypeProvider _orionPackageTypeProvider;
		private readonly ILocalSynchronizationSubscriber<LocalChange> _localChangeSubscriber;
		private readonly ILocalSynchronizationSubscriber<RemoteChange> _remoteChangeSubscriber;
		private readonly Lazy<List<ILicenseLeaseChangeSubscriber>> _allSubscribers;

		#endregion
	}
}
