/*
 * Empty SignalR hub named activediagnostic, through which clients receive pushed diagnostic
 * results.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Orion.HealthPage.WebApi.Hubs
{
    [HubName("activediagnostic")]
    public class ActiveDiagnosticsHub : Hub
    {
    }
}
