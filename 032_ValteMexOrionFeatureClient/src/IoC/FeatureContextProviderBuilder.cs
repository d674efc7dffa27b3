using ValteMex.Orion.Feature.Client.Context;

namespace ValteMex.Orion.Feature.Client.IoC
{
	/// <summary>
	/// Factory that hides the instantiation details around <see cref="IFeatureContextProvider"/>.
	/// </summary>
	public class FeatureContextProviderBuilder
	{
		/// <summary>
		/// Builds <see cref="DefaultFeatureContextProvider" />, the <see cref="IFeatureContextProvider" /> for use with <see cref="IFeatureClient" /> in a non-web application.
		/// </summary>
		public IFeatureContextProvider BuildDefaultFeatureContextProvider()
		{
			// Always returns the default context, so filtering uses the entry for that context, if
			// the file has one.
			return new DefaultFeatureContextProvider();
		}

		/// <summary>
		/// Builds <see cref="WebFeatureContextProvider" />, the <see cref="IFeatureContextProvider" /> for use with <see cref="IFeatureClient" /> in a web application.
		/// </summary>
		public IFeatureContextProvider BuildWebFeatureContextProvider()
		{
			// Reads the user from the current HTTP request on every call. Outside a request the
			// context is empty.
			return new WebFeatureContextProvider();
		}
	}
}
