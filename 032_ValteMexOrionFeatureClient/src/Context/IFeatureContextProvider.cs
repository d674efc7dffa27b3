namespace ValteMex.Orion.Feature.Client.Context
{
    /// <summary>
    /// Provides feature context.
    /// </summary>
    public interface IFeatureContextProvider
    {
        /// <summary>
        /// Gets the feature context according to the actual environment.
        /// </summary>
        /// <returns>The feature context.</returns>
        FeatureContext GetCurrentContext();
    }
}
