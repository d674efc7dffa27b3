/*
 * Declares the ExecutionScenario values and a disposable contract whose Suites enumerate the
 * available diagnostic suites; holders of a contract should dispose it when done.
 */
namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    using System;
    using System.Collections.Generic;

    public enum ExecutionScenario
    {
        All,
        Install,
        Update,
        None,
        Uninstall,
        List,
        DownloadOnly,
        AfterDownload,
        SingleServer,
        NetworkBalance,
        MainPollerVMAN
    }
    public interface IActiveDiagnosticsContract : IDisposable
    {
        IEnumerable<IActiveDiagnosticsSuiteContract> Suites { get; }
    }
}
