/*
 * Creates a diagnostics contract that logs to the given logger.
 */
using ValteMex.Diagnostics.Contract;
using Logger = ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.DiagnosticsService
{
    public interface IContractProvider
    {
        IDiagnosticsContract Create(Logger.ILogger log);
    }
}
