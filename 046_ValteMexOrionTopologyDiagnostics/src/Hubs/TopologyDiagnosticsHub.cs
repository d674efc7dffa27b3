/*
 * SignalR hub that puts each connecting client into a group for the node pair named in its query
 * string, so one group holds all connections for a source and destination pair.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System.Threading.Tasks;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Hubs
{
	[HubName("topologydiagnostics")]
	public class TopologyDiagnosticsHub : Hub
	{
		private const string SourceNodeId = "sourceNodeId";
		private const string DestinationNodeId = "destinationNodeId";

		public override Task OnConnected()
		{
			var groupName = GetGroupName();
			if (groupName != null)
			{
				Groups.Add(Context.ConnectionId, groupName);
			}

			return base.OnConnected();
		}

		private string GetGroupName()
		{
			var sourceNodeId = Context.QueryString.Get(SourceNodeId);
			var destinationNodeId = Context.QueryString.Get(DestinationNodeId);
			// Both values must parse as integers, e.g. 3 and 7 give src:3.dest:7; otherwise the
			// client joins no group.
			if (int.TryParse(sourceNodeId, out var sNodeId) && int.TryParse(destinationNodeId, out var dNodeId))
			{
				return $"src:{sNodeId}.dest:{dNodeId}";
			}
			return null;
		}
	}
}
