/*
 * Gives out the shared per-server DiagnosticsProxy through a virtual method callers can override.
 */
using ValteMex.Orion.Diagnostics.WebApi.Models;
using SystemInterface.IO;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
	public class DiagnosticsProxyFactory
	{
		public virtual IDiagnosticsProxy Get(OrionServer server)
		{
			return DiagnosticsProxy.GetOrCreateForServer(server);
		}
	}
}
