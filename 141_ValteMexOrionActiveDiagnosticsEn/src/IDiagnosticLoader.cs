/*
 * Defines a source that loads every available diagnostic suite into one list.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public interface IDiagnosticLoader
    {
        IList<IDiagnosticSuiteNode> LoadAllDiagnosticSuites();
    }
}
