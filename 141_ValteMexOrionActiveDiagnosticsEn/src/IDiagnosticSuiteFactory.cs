/*
 * Defines an internal source of descriptions for the available diagnostic suites, returned as a
 * list.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal interface IDiagnosticSuiteFactory
    {
        IList<DiagnosticSuiteInfo> GetDiagnosticSuites();
    }
}
