/*
 * Describes a diagnostic suite as a diagnostic that holds its node list, its suite object and a
 * related module name.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public interface IDiagnosticSuiteNode : IDiagnostic
    {
        IList<IDiagnosticNode>  DiagnosticNodes { get; }
        object DiagnosticSuite { get; }
        string RelatedModuleName { get; }
    }
}
