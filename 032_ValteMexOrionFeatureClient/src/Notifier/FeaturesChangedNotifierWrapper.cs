using System;

namespace ValteMex.Orion.Feature.Client.Notifier
{
	/// <summary>
	/// Wrapper around <see cref="FeaturesChangedNotifier"/> that provides expected object lifecycle to consumers (tied to feature client) while the notifier can live longer.
	/// </summary>
	internal class FeaturesChangedNotifierWrapper : IFeaturesChangedNotifier
	{
		/// <summary>
		/// Consumers subscribe through this wrapper, and the inner notifier outlives the wrapper.
		/// </summary>
		private readonly FeaturesChangedNotifier _innerFeaturesChangedNotifier;

		public FeaturesChangedNotifierWrapper(FeaturesChangedNotifier featuresChangedNotifier)
		{
			_innerFeaturesChangedNotifier = featuresChangedNotifier ?? throw new ArgumentNullException(nameof(featuresChangedNotifier));
		}

		/// <summary>
		/// Event triggered when feature set should change.
		/// </summary>
		public event AsyncEventHandler<FeaturesChangedEventArgs> FeaturesChanged
		{
			// Handlers go straight onto the shared notifier. A handler that is never removed stays
			// subscribed after the wrapper is dropped.
			add => _innerFeaturesChangedNotifier.FeaturesChanged += value;
			remove => _innerFeaturesChangedNotifier.FeaturesChanged -= value;
		}
	}
}
