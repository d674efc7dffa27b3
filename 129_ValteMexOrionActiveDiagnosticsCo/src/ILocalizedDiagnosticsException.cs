/*
 * Contract for diagnostics exceptions that expose a separate message for logging.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Common
{
	public interface ILocalizedDiagnosticsException
    {
        string LogginMessage { get; }
    }
}
