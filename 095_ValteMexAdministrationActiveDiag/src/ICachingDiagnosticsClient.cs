/*
 * Extends the diagnostics client with cached results: an error flag, the cached issues, issue
 * lookups for all checks or only Active Diagnostics checks per install chain, the final progress
 * for a chain, and the previous install chain model.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public interface ICachingDiagnosticsClient : Valtemex.Administration.ActiveDiagnosticsManager.IDiagnosticsClient
    {
        bool HasErrors { get; }
        IEnumerable<ICustomerIssue> CachedIssues { get; }
        IEnumerable<ICustomerIssue> GetAllCustomerIssues(InstallChainModel installChain);
        IEnumerable<ICustomerIssue> GetActiveDiagnosticsCustomerIssues(InstallChainModel installChain);
        DiagnosticsProgress GetFinalProgress(InstallChainModel installChain);
        InstallChainModel GetPreviousInstallChainModel();
    }
}
