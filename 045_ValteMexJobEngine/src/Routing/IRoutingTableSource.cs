/*
 * Looks up the routing entry that leads from a given local instance to a given target instance.
 */
namespace ValteMex.JobEngine.Routing
{
	public interface IRoutingTableSource
	{
		RoutingTableItem GetRoutingPath(string localInstanceId, string targetInstanceId);
	}
}
