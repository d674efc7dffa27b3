/*
 * Polling engine kinds a discovery plugin can list, valued 0 to 2.
 */
namespace ValteMex.Orion.Core.Models.Discovery
{
	public enum DiscoveryPollingEngineType
	{
		Primary,
		Additional,
		RemoteCollector
	}
}
