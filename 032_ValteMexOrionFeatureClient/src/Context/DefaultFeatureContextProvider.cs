namespace ValteMex.Orion.Feature.Client.Context
{
	/// <summary>
	/// A feature context provider designed for non-web applications.
	/// </summary>
	/// <seealso cref="IFeatureContextProvider" />
	internal class DefaultFeatureContextProvider : IFeatureContextProvider
	{
		/// <summary>
		/// Gets current context.
		/// </summary>
		/// <returns>Returns empty (default) instance of <see cref="FeatureContext"/>.</returns>
		public FeatureContext GetCurrentContext()
		{
			return FeatureContext.Default;
		}
	}
}
