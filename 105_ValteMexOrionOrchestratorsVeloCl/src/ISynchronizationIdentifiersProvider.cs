/*
 * Returns a synchronization identifier string for either an API endpoint string or a request.
 */
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
	public interface ISynchronizationIdentifiersProvider
	{
		string GetSynchronizationIdentifier(string apiEndpoint);
		string GetSynchronizationIdentifier(Request request);
	}
}
