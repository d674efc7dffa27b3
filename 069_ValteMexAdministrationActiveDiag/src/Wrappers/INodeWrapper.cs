/*
 * A diagnostic node with its full name, its results and a Run method that takes optional
 * arguments.
 */
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    public interface INodeWrapper
    {
        string FullName { get; }
        DiagnosticNode Result { get; }
        DiagnosticNode Run(object[] args = null);
    }
}
