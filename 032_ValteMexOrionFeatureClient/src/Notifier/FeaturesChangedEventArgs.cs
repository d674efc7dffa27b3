using System;

namespace ValteMex.Orion.Feature.Client.Notifier
{
	/// <summary>
	/// Args for the <see cref="IFeaturesChangedNotifier.FeaturesChanged"/> event.
	/// </summary>
	public class FeaturesChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Cached, empty instance of the args to be reused instead of allocating new ones.
		/// </summary>
		public static FeaturesChangedEventArgs Empty => _empty.Value;

		/// <summary>
		/// Cached, empty instance of the args to be reused instead of allocating new ones.
		/// </summary>
		private static readonly Lazy<FeaturesChangedEventArgs> _empty = new Lazy<FeaturesChangedEventArgs>();
	}
}
