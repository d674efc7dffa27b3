/*
 * Declares a manager that starts a preflight check for an install chain, returning observable
 * progress, plus a Cancel method.
 */
using System;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public interface IDiagnosticsManager
    {
        IObservable<DiagnosticsProgress> StartPreflightCheck(InstallChainModel installChain);

        void Cancel();
    }
}
