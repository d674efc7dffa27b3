/*
 * Each suite contract has a display name, and its Run method yields a diagnostic suite exposing
 * its issues, its display name and whether it is mandatory.
 */
namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
    using System.Collections.Generic;

    public interface IActiveDiagnosticsSuiteContract
    {
        string DisplayName { get; }

        IDiagnosticSuite Run();
    }

    public interface IDiagnosticSuite
    {
        IEnumerable<ICustomerIssue> GetIssues();

        string DisplayName { get; }

        bool IsMandatory { get; }
    }
}
