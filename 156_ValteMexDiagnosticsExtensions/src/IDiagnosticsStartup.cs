/*
 * Contract for plugins that receive startup settings as name/value pairs through a single call.
 */
using System.Collections.Specialized;

namespace ValteMex.Diagnostics.Extensions
{
	public interface IDiagnosticsStartup
	{
		void OnStartup(NameValueCollection startupSettings);
	}
}
