/*
 * Defines how one suite description is turned into a diagnostic suite node.
 */
using System.Linq.Expressions;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal interface IDiagnosticSuiteNodeFactory
    {
        IDiagnosticSuiteNode CreateDiagnosticSuiteNode(DiagnosticSuiteInfo diagnosticSuiteInfo);
    }
}
