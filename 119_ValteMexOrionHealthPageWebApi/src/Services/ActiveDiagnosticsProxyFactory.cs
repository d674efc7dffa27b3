/*
 * Virtual indirection over the static proxy cache that returns the shared proxy for a server.
 */
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.Services
{
    public class ActiveDiagnosticsProxyFactory
    {
        public virtual IActiveDiagnosticsProxy Get(OrionServer server)
        {
            return ActiveDiagnosticsProxy.CreateForServer(server);
        }
    }
}
