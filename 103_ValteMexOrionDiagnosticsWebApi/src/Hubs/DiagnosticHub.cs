/*
 * Declares a SignalR hub with no methods of its own.
 */
using Microsoft.AspNet.SignalR;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public class DiagnosticHub : Hub
    {
    }
}
