/*
 * Creates each diagnostics contract through ContractFactory and hands it the caller's logger,
 * wrapped so that every library message carries the "DOW:" prefix.
 */
using ValteMex.Diagnostics.Contract;
using Logger = ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.DiagnosticsService
{
    public class ContractProvider : IContractProvider
    {
        public IDiagnosticsContract Create(Logger.ILogger log)
        {
            return ContractFactory.Create(new LogWrapper(log, "DOW:"));
        }
    }
}
