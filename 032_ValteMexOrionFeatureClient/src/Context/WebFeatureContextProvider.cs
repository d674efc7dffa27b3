using System.Web;

namespace ValteMex.Orion.Feature.Client.Context
{
	/// <summary>
	/// A feature context provider designed for web applications.
	/// </summary>
	/// <seealso cref="IFeatureContextProvider" />
	internal class WebFeatureContextProvider : IFeatureContextProvider
	{
		/// <summary>
		/// Gets current context.
		/// </summary>
		/// <returns>Returns instance of <see cref="FeatureContext" /> with user name of the current HTTP request.</returns>
		public FeatureContext GetCurrentContext()
		{
			// An anonymous request or a call outside a request gives a null user, which is the
			// same as FeatureContext.Default.
			var user = HttpContext.Current?.User?.Identity?.Name;
			return new FeatureContext(user);
		}
	}
}
