/*
 * Contract for creating result handlers, or looking up their types, by description string.
 */
using System;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
	public interface INtmPollingResutlsHandlerFactory
	{
		IPollingResultsHandler CreateHandler(string description);
		Type GetHandlerTypeByDescription(string description);
	}
}
