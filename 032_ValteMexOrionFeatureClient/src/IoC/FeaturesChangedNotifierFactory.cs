using ValteMex.Orion.Feature.Client.Notifier;

namespace ValteMex.Orion.Feature.Client.IoC
{
    /// <summary>
    /// Factory for more convenient access to <see cref="IFeaturesChangedNotifier" />.
    /// </summary>
    public sealed class FeaturesChangedNotifierFactory
    {
        /// <summary>
        /// Provides instance of <see cref="IFeaturesChangedNotifier" />.
        /// </summary>
        /// <returns>Instance of <see cref="IFeaturesChangedNotifier" />.</returns>
        public IFeaturesChangedNotifier GetFeaturesChangedNotifier() => new FeaturesChangedNotifierWrapper(FeaturesChangedNotifier.Default);
    }
}
