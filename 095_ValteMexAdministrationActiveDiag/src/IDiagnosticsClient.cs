/*
 * Declares a client that streams preflight progress as an observable for an install chain and
 * scope, plus a Cancel method.
 */
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;
using System;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public interface IDiagnosticsClient
    {
        IObservable<DiagnosticsProgress> GetPreflightCheckResults(InstallChainModel installChain, PreflightCheckScope scope);

        void Cancel();
    }
}
