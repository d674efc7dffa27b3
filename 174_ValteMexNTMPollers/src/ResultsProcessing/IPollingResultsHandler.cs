/*
 * Contract for a results handler: Description is its lookup key, and Handle receives the service
 * container and one batch of results.
 */
using System.Collections.Generic;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
	/// <summary>
	/// Handles polling results
	/// </summary>
	public interface IPollingResultsHandler
	{
		string Description {get;}
		void Handle (GenericServiceContainer serviceContainer, List<NtmPollerResultWrapper> results);
	}
}
